/*
 * A decrypted session request token; IsValid checks each id that is set against the request and
 * ignores any id left null.
 */
using System;
using QuaraNo.Common.Uri;

namespace QuaraNo.Cms.Session;

public class SessionRequestValidationModel
{
    /// <summary>
    /// Account Id
    /// </summary>
    public uint? A { get; set; }

    /// <summary>
    /// Session Id
    /// </summary>
    public uint? I { get; set; }

    /// <summary>
    /// Random value
    /// </summary>
    public int? R { get; set; }

    public bool IsValid(CmsRequestContext requestContext)
    {
        // With A set and no account, the null id differs from A and the token fails. For example,
        // A=5 with I=null matches any session of account 5.
        if (A != null
            && requestContext.Account?.Id != A)
        {
            return false;
        }
        
        if (I != null
            && requestContext.Session?.SessionId != I)
        {
            return false;
        }
        
        return true;
    }
}
