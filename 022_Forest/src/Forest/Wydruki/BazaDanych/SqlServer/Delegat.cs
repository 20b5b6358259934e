/*
 * Delegate shape for building one T object from the row the SqlDataReader is currently on.
 */
using System.Data.SqlClient;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
    public delegate T DelegatBudujacy<T>(SqlDataReader reader);
}
