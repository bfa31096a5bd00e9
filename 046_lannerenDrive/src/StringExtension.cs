/*
 * Doubles single quotes so text fits inside SQLite string literals.
 */
using System;
using DokanNet;
using FileAccess = DokanNet.FileAccess;

public static class StringExtension
{
    public static string EscapeToSQLite(this string str)
    {
        return str.Replace("'", @"''");
    }
}
