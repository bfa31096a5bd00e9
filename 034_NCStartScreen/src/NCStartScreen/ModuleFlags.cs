namespace NCStartScreen
{
    /// <summary>
    /// Licence page state of the optional modules, combined with AND over all of them: a
    /// module included gives NONE, a module listed but missing gives MODULE, an unknown one ALL.
    /// </summary>
    public enum MODULE_FLAGS : uint
    {
        MODULE_FLAG_NONE = 0,
        MODULE_FLAG_MODULE = 1,
        MODULE_FLAG_ALL = 0xFFFF
    }
}
