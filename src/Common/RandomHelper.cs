/*
 * Wraps the static Encryption.RandomNumber generator in overridable instance methods, so
 * subclasses can replace the randomness. It also builds salt strings by drawing characters from an
 * overridable alphabet.
 */
using Encryption = QuaraNo.Common.Encryption;

namespace QuaraNo.Cms.Common;

/// <summary>
/// Random helper
/// </summary>
public class RandomHelper
{
    #region Function

    public virtual int Int32()
    {
        return QuaraNo.Common.Encryption.RandomNumber.Int32();
    }
    
    public virtual int Int32(int max)
    {
        return QuaraNo.Common.Encryption.RandomNumber.Int32(max);
    }

    public virtual int Int32(int min, int max)
    {
        return QuaraNo.Common.Encryption.RandomNumber.Int32(min, max);
    }
    public virtual double Double(double min, double max)
    {
        return QuaraNo.Common.Encryption.RandomNumber.Double(min, max);
    }

    /// <summary>
    /// Each of the length characters is picked on its own, using Int32(AllowedCharsSalt.Length) as
    /// the index. Length 0 gives an empty string, and a negative length throws when the array is
    /// allocated.
    /// </summary>
    public virtual string CreateSalt(int length)
    {
        var chars = new char[length];
        for (int i = 0; i < length; i++)
            chars[i] = AllowedCharsSalt[Int32(AllowedCharsSalt.Length)];
        return new string(chars);
    }
    #endregion

    #region Data

    protected virtual string AllowedCharsSalt { get; } = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789!@$?_-";

    #endregion
}
