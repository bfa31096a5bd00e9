/*
 * Keeps an in-memory cache of avatar images keyed by a database GUID and a user id. The cache is
 * loaded once from a folder tree laid out as <CacheFolder>/<dbGuid>/<userSysId>/user, where each
 * user file is XML holding a Base64 image under user/avatar. SetAvatar swaps the cached entry
 * under a lock and then rewrites that user file as PNG-encoded Base64. GetAvatar reads the cache
 * under the same lock, and Dispose releases both the cached items and the ones already replaced.
 */
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace lanneren.Drive
{
    public class AvatarManager : Loggable, IDisposable
    {
        /// <summary>
        /// Guards _avatars and _avatarsToDispose in SetAvatar and GetAvatar; the constructor fills
        /// the list without it, since no other caller can reach the object yet.
        /// </summary>
        private object _locker;
        private List<AvatarItem> _avatars;
        /// <summary>
        /// Replaced items are parked here instead of being disposed at once, so an Image already
        /// returned by GetAvatar stays usable until the next replacement; the list stays null until
        /// the first replacement.
        /// </summary>
        private List<AvatarItem> _avatarsToDispose;

        public AvatarManager(Microsoft.Extensions.Logging.ILogger<AvatarManager> logger) : base(logger)
        {
            _locker = new object();
            _avatars = new List<AvatarItem>();

            // A missing cache folder leaves the cache empty; nothing is created here.
            var workFolder = DefaultSettings.CacheFolder;
            if (!Directory.Exists(workFolder))
                return;

            var databaseFolderPaths = Directory.GetDirectories(workFolder);
            foreach (var dfp in databaseFolderPaths)
            {
                var dbGuid = Path.GetFileName(dfp);

                var userFolderPaths = Directory.GetDirectories(dfp);
                foreach (var ufp in userFolderPaths)
                {
                    var userSysId = Path.GetFileName(ufp);
                    // A duplicate pair is only logged: the new entry is still added, and lookups
                    // with FirstOrDefault return the earlier one.
                    if (_avatars.Any(a => a.DbGuid == dbGuid && a.UserSysId == userSysId))
                        Warn("AvatarManager: avatar for dbGuid=" + dbGuid + ", userSysId=" + userSysId + " already exists");

                    var userInfoFilePath = Path.Combine(ufp, "user");
                    // A user folder without a "user" file is skipped without logging.
                    if (!File.Exists(userInfoFilePath))
                        continue;

                    string xml = null;
                    try
                    {
                        xml = File.ReadAllText(userInfoFilePath);
                    }
                    catch (Exception e)
                    {
                        Error(e, "AvatarManager: can't read user file");
                        continue;
                    }

                    // Every failure from here on (empty text, bad XML, missing avatar node, bad
                    // Base64, undecodable image) logs and skips only this user, so one bad file
                    // never stops the scan.
                    if (string.IsNullOrEmpty(xml))
                    {
                        Warn("AvatarManager: user file is empty");
                        continue;
                    }

                    XmlDocument document = new XmlDocument();
                    try
                    {
                        document.LoadXml(xml);
                    }
                    catch (Exception e)
                    {
                        Error(e, "AvatarManager: can't load XML from user file");
                        continue;
                    }

                    var userNode = document.SelectSingleNode("user");
                    var avatarNode = userNode?.SelectSingleNode("avatar");
                    var avatarBase64 = avatarNode?.InnerText;

                    if (string.IsNullOrEmpty(avatarBase64))
                    {
                        Warn("AvatarManager: avatarBase64 is null or empty");
                        continue;
                    }

                    byte[] inputBytes = null;
                    try
                    {
                        inputBytes = Convert.FromBase64String(avatarBase64);
                    }
                    catch (Exception e)
                    {
                        Error(e, "AvatarManager: can't convert from Base64 string");
                        continue;
                    }

                    Image image = null;
                    try
                    {
                        using (MemoryStream inputMs = new MemoryStream(inputBytes))
                        {
                            // An Image from Image.FromStream needs its stream open for its whole
                            // lifetime; copying into a new Bitmap gives an image that no longer
                            // depends on the MemoryStream disposed here.
                            using (var loaded = Image.FromStream(inputMs))
                                image = new Bitmap(loaded);
                        }
                    }
                    catch (Exception e)
                    {
                        Error(e, "AvatarManager: can't create Image from stream");
                        continue;
                    }

                    _avatars.Add(new AvatarItem(dbGuid, userSysId, image));
                }
            }
        }

        /// <summary>
        /// Caches the result of ResizeImage(112, 112), not the passed image, and then persists it.
        /// The disk write happens outside the lock and only when the folder
        /// &lt;CacheFolder&gt;/&lt;dbGuid&gt;/&lt;userSysId&gt; already exists; otherwise the new
        /// avatar lives only in this instance, and a new AvatarManager will load whatever is on
        /// disk.
        /// </summary>
        public void SetAvatar(string dbGuid, string userSysId, Image avatar)
        {
            var avatar_ = avatar.ResizeImage(112, 112);
            lock (_locker)
            {
                var oldAvatar = _avatars.FirstOrDefault(a => a.DbGuid == dbGuid && a.UserSysId == userSysId);
                if (oldAvatar != null)
                {
                    _avatars.Remove(oldAvatar);
                    if (_avatarsToDispose == null)
                    {
                        _avatarsToDispose = new List<AvatarItem>();
                    }
                    else
                    {
                        // Items parked by earlier replacements are disposed here: after the first
                        // replacement A is parked, and a second replacement disposes A and then
                        // parks B.
                        foreach (var item in _avatarsToDispose)
                            item.Dispose();
                    }
                    _avatarsToDispose.Add(oldAvatar);
                }
                _avatars.Add(new AvatarItem(dbGuid, userSysId, avatar_));
            }

            var workFolder = DefaultSettings.CacheFolder;
            if (string.IsNullOrEmpty(workFolder))
            {
                Warn("SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - workFolder is null or empty");
                return;
            }
            // Creating the folder here does not create the dbGuid subfolder, so on a fresh cache
            // folder the lookup below finds nothing and warns.
            if (!Directory.Exists(workFolder))
                Directory.CreateDirectory(workFolder);

            if (DefaultSettings.IsDebugEnabled)
                Debug("SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId);

            // The folder name must equal dbGuid exactly, using an ordinal, case-sensitive string
            // comparison.
            var databaseFolderPath = (from dfp in Directory.GetDirectories(workFolder)
                                      where Path.GetFileName(dfp) == dbGuid
                                      select dfp).FirstOrDefault();
            if (string.IsNullOrEmpty(databaseFolderPath))
            {
                Warn("SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - databaseFolderPath is null or empty");
                return;
            }

            var userFolderPaths = Directory.GetDirectories(databaseFolderPath);
            foreach (var ufp in userFolderPaths)
            {
                var userFolderName = Path.GetFileName(ufp);
                // If no user folder matches, the loop ends without writing and without a log
                // entry.
                if (userFolderName != userSysId)
                    continue;

                var userInfoFilePath = Path.Combine(ufp, "user");

                byte[] outputBytes = null;
                using (MemoryStream outputMs = new MemoryStream())
                {
                    try
                    {
                        avatar_.Save(outputMs, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    catch (Exception e)
                    {
                        Error(e, "SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - can't save bitmap to memory stream");
                        // Leaving the loop ends the method, because at most one folder name can
                        // match userSysId.
                        break;
                    }
                    outputMs.Position = 0;
                    outputBytes = outputMs.ToArray();
                }

                string outputString = Convert.ToBase64String(outputBytes);

                // The old file is deleted before the new one is written. On Windows,
                // File.WriteAllText throws UnauthorizedAccessException when it overwrites a hidden
                // file, and the file is set hidden below.
                if (File.Exists(userInfoFilePath))
                {
                    try
                    {
                        File.Delete(userInfoFilePath);
                    }
                    catch (Exception e)
                    {
                        Error(e, "SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - can't delete old user info file");
                        break;
                    }
                }

                // Writes the same user/avatar layout that the constructor parses.
                var sb = new StringBuilder();
                sb.AppendLine("<user>");
                sb.AppendLine("  <avatar>" + outputString + "</avatar>");
                sb.Append("</user>");

                try
                {
                    File.WriteAllText(userInfoFilePath, sb.ToString(), Encoding.UTF8);
                    var fileInfo = new FileInfo(userInfoFilePath);
                    // A failure while setting the Hidden attribute is logged by the same catch,
                    // even though the content has already been written.
                    fileInfo.Attributes |= FileAttributes.Hidden;
                }
                catch (Exception e)
                {
                    Error(e, "SetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - can't create user info file");
                }

                break;
            }
        }

        /// <summary>
        /// Returns null when the pair was neither loaded at construction nor set since.
        /// </summary>
        public Image GetAvatar(string dbGuid, string userSysId)
        {
            Image retVal = null;
            lock (_locker)
            {
                retVal = _avatars.FirstOrDefault(a => a.DbGuid == dbGuid && a.UserSysId == userSysId)?.Avatar;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug("GetAvatar: dbGuid=" + dbGuid + ", userSysId=" + userSysId + " - returns " + (retVal == null ? "NULL" : "not null"));
            return retVal;
        }

        /// <summary>
        /// Runs without taking the lock and disposes both the current items and any parked ones.
        /// </summary>
        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("Dispose");

            foreach (var item in _avatars)
                item.Dispose();

            if (_avatarsToDispose == null)
                return;
            
            foreach (var item in _avatarsToDispose)
                item.Dispose();
        }
    }
}
