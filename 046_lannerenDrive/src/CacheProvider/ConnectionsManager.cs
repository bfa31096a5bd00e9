/*
 * Hands out one open SQLite connection per managed thread, keyed by thread id, so each thread
 * keeps reusing its own connection. The dictionary is guarded by _locker, and Dispose disposes
 * every cached connection.
 */
using lanneren.Drive.Logging;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.CacheProvider
{
    public class ConnectionsManager : Loggable, IDisposable
    {
        private object _locker;
        private Dictionary<int, SqliteConnection> _connections;

        public ConnectionsManager(ILogger logger) : base(logger)
        {
            _locker = new object();
            _connections = new Dictionary<int, SqliteConnection>();
        }

        public SqliteConnection GetConnection(string connectionString)
        {
            // The key comes from the calling thread, so the same connection string used on two
            // threads yields two separate connections.
            var threadId = Thread.CurrentThread.ManagedThreadId;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetConnection)}: threadId={threadId}");
            SqliteConnection connection;
            lock (_locker)
            {
                // A cached connection in the Broken or Closed state is disposed and replaced by a
                // freshly opened one under the same thread id; in any other state it is returned
                // as is.
                if (_connections.ContainsKey(threadId))
                {
                    connection = _connections[threadId];
                    if (connection.State == ConnectionState.Broken || connection.State == ConnectionState.Closed)
                    {
                        connection.Close();
                        connection.Dispose();
                        connection = new SqliteConnection(connectionString);
                        connection.Open();
                        _connections[threadId] = connection;
                    }
                }
                else
                {
                    // This is the thread's first request, and the new connection is opened before
                    // it is stored.
                    connection = new SqliteConnection(connectionString);
                    connection.Open();
                    _connections.Add(threadId, connection);
                }
            }
            return connection;
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Dispose)}: {_connections.Count} connections");
            foreach (SqliteConnection c in _connections.Values) c.Dispose();
        }
    }
}
