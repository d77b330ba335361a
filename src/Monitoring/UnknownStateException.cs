/*
 * An exception type that adds nothing to Exception, so only its type carries meaning.
 */
using System;

namespace QuaraNo.Cms.Monitoring;

public class UnknownStateException : Exception
{
}
