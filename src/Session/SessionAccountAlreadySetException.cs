/*
 * Thrown by AttachAccount when a live session already holds an account; it carries no message.
 */
using System;

namespace QuaraNo.Cms.Session {
    public class SessionAccountAlreadySetException : Exception {
        public SessionAccountAlreadySetException() {

        }
    }
}
