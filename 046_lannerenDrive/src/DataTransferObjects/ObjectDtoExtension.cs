using lanneren.Drive.Logging;

namespace lanneren.Drive.DataTransferObjects
{
    public static class ObjectDtoExtension
    {
        /// <summary>
        /// Возвращает что документ заблокирован чужим пользователем. 
        /// Или этим же пользователем, но с чужого компьютера (или с терминала).
        /// </summary>
        public static bool IsLocked(this ObjectDto obj)
        {
            // An empty LockComputer counts as this computer, so then only the owner flag decides.
            return obj.Locked && (!obj.LockOwner // чужой пользователь
                || (!string.IsNullOrEmpty(obj.LockComputer) && obj.LockComputer != MachineHelper.FQDN)); // этим же пользователем, но с чужого компьютера (или с терминала)
        }

        /// <summary>
        /// Возвращает что пользователь работает с документом.
        /// </summary>
        public static bool IsBeingEdited(this ObjectDto obj)
        {
            // For a locked object exactly one of IsLocked and IsBeingEdited is true; both are
            // false when it is unlocked.
            var result = (obj.Locked && obj.LockOwner);
            if (!string.IsNullOrEmpty(obj.LockComputer))
                result &= obj.LockComputer == MachineHelper.FQDN;
            return result;
        }

        public static bool IsBeingEditedWithoutComputer(this ObjectDto obj)
        {
            // Ignores the computer, so it is also true for an owner lock taken on another machine.
            return (obj.Locked && obj.LockOwner);
        }
    }
}
