using System;
using System.Collections.Generic;
using System.IO;
using QUADETRA.QUADETRAUtils;
using SQLite;

namespace QUADETRA.QUADETRAYosh
{
    /// <summary>
    /// The game's SQLite database, built in memory at first use from the shipped script Data/game.sql.
    /// </summary>
    public class Yosh : Singleton<Yosh>
    {
        public SQLiteConnection Connection { get; private set; }

        public Yosh()
        {
            string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "game.sql"));
            Connection = new SQLiteConnection(":memory:");
            string error;
            if (SQLitePCL.raw.sqlite3_exec(Connection.Handle, script, null, null, out error) != SQLitePCL.raw.SQLITE_OK)
                throw new InvalidOperationException("Building the game database failed: " + error);
        }

        /// <summary>
        /// All rows of the table named after T.
        /// </summary>
        public List<T> SelectTableSync<T>() where T : new()
        {
            return Connection.Table<T>().ToList();
        }
    }
}
