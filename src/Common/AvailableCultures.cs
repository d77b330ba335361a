using QuaraNo.Common;

namespace QuaraNo.Cms.Common;

/// <summary>
/// All available cultures from database are added so it can be used as uint value
/// </summary>
/// <remarks>
/// <list type="number">
/// <listheader>
/// <term>Option</term><description>Description</description>
/// </listheader>
/// <item>
/// <term>First enum value</term><description>First value HAS to be "empty" meaning not set</description>
/// </item>
/// </list>
/// </remarks>
public enum AvailableCultures
{
    /// <summary>
    /// Numbering starts at 1; 0 is left for "not set".
    /// </summary>
    NL = 1,
    EN = 2,
    DE = 3,
    /// <summary>
    /// Values here follow their stored key, not alphabetical order.
    /// </summary>
    AR = 4,
    BG = 5,
    CA = 6,
    CS = 7,
    DA = 8,
    EL = 9,
    ES = 10,
    FI = 11,
    FR = 12,
    HE = 13,
    HU = 14,
    IS = 15,
    IT = 16,
    JA = 17,
    KO = 18,
    NO = 19,
    PL = 20,
    PT = 21,
    RM = 22,
    RO = 23,
    RU = 24,
    HR = 25,
    SK = 26,
    SQ = 27,
    SV = 28,
    TH = 29,
    TR = 30,
    UR = 31,
    ID = 32,
    UK = 33,
    BE = 34,
    SL = 35,
    ET = 36,
    LV = 37,
    LT = 38,
    TG = 39,
    FA = 40,
    VI = 41,
    HY = 42,
    AZ = 43,
    EU = 44,
    HSB = 45,
    MK = 46,
    /// <summary>
    /// Members with three letters, such as HSB, KOK, CHR and FIL, are stored in the same way as the
    /// two-letter ones.
    /// </summary>
    ST = 47,
    TS = 48,
    TN = 49,
    XH = 50,
    ZU = 51,
    AF = 52,
    KA = 53,
    FO = 54,
    HI = 55,
    MT = 56,
    SE = 57,
    GA = 58,
    MS = 59,
    KK = 60,
    KY = 61,
    SW = 62,
    TK = 63,
    UZ = 64,
    BN = 65,
    PA = 66,
    GU = 67,
    OR = 68,
    TA = 69,
    TE = 70,
    KN = 71,
    ML = 72,
    MR = 73,
    MN = 74,
    BO = 75,
    CY = 76,
    KM = 77,
    LO = 78,
    MY = 79,
    GL = 80,
    KOK = 81,
    SI = 82,
    CHR = 83,
    AM = 84,
    TZM = 85,
    NE = 86,
    FY = 87,
    PS = 88,
    FIL = 89,
    FF = 90,
    HA = 91,
    YO = 92,
    NSO = 93,
    LB = 94,
    KL = 95,
    IG = 96,
    OM = 97,
    TI = 98,
    HAW = 99,
    SO = 100,
    II = 101,
    BR = 102,
    UG = 103,
    GSW = 104,
    SAH = 105,
    RW = 106,
    GD = 107,
    SMN = 108,
    /// <summary>
    /// ZH comes late only because its key is 109; the order carries no meaning.
    /// </summary>
    ZH = 109,
    NN = 110,
    BS = 111,
    NB = 112,
    SR = 113,
    DSB = 114,
    /// <summary>
    /// The last key is 115, so a new culture takes 116.
    /// </summary>
    AS = 115,
}
