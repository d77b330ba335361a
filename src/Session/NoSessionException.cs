/*
 * Plain exception type for the lack of a session; it adds no message or data.
 */
using System;

namespace QuaraNo.Cms.Session {
    public class NoSessionException : Exception {
        public NoSessionException() {

        }
    }
}
