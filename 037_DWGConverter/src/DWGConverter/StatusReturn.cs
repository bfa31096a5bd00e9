/*
 * Outcome codes: error, completed or cancel, with int values 0 to 2.
 */
namespace DWGConverter
{
    public enum StatusReturn : int
    {
        ERROR = 0,
        COMPLETED = 1,
        CANCEL = 2
    }
}
