using System;
using System.Drawing;

namespace lanneren.Drive
{
    /// <summary>
    /// A user's avatar kept by AvatarManager for one database.
    /// </summary>
    public class AvatarItem : IDisposable
    {
        public string DbGuid    { get; }
        public string UserSysId { get; }
        public Image  Avatar    { get; private set; }

        public AvatarItem(string dbGuid, string userSysId, Image avatar)
        {
            DbGuid    = dbGuid;
            UserSysId = userSysId;
            Avatar    = avatar;
        }

        public void Dispose()
        {
            Avatar?.Dispose();
            Avatar = null;
        }
    }
}
