/*
 * Where content lives: Server is the content server's address, taken from the environment
 * variable PUZZLE_CONTENT_SERVER (this machine's port 8000 when it is unset), and Local is the
 * app's data folder.
 */
using System;
using UnityEngine;

namespace DLC {
    public static class Location {
        private static readonly string server = Environment.GetEnvironmentVariable("PUZZLE_CONTENT_SERVER");

        public static string Server {
            get { return string.IsNullOrEmpty(server) ? "http://127.0.0.1:8000/" : server; }
        }

        public static string Local {
            get { return Application.persistentDataPath; }
        }
    }
}
