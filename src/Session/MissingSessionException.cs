/*
 * Plain exception type for a missing session; it carries no message of its own.
 */
using System;

namespace QuaraNo.Cms.Session {
    public class MissingSessionException : Exception {
        public MissingSessionException() {

        }
    }
}
