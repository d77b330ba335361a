/*
 * Marked obsolete with the error flag set, so any use of this attribute fails to compile.
 */
using System;

namespace QuaraNo.Cms.Session;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
[Obsolete("Do not use anymore",true)]
public sealed class SessionRequestValidationAttribute : Attribute
{
    public SessionRequestValidationAttribute()
    {
    }
}
