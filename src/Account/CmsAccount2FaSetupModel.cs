/*
 * Holds the state of a two-factor setup. The TOTP key material travels encrypted through JSON next
 * to the account label, the OTP URI and a TTL. A code that the user must enter checks the setup.
 */
using Newtonsoft.Json;
using OtpNet;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Account
{
    public class CmsAccount2FaSetupModel
    {
        /// <summary>
        /// Runs Key through EncryptedSerializer, so the secret key and TOTP settings never appear
        /// as plain JSON in the serialized model.
        /// </summary>
        [JsonConverter(typeof(EncryptedSerializer))]
        public Key2Fa Key { get; set; }

        public string Account { get; set; }
        public string OtpUri { get; set; }

        public int? TTL { get; set; }

        /// <summary>
        /// Required: the code the user types, to be checked against Key before the setup counts as
        /// complete.
        /// </summary>
        [Required]
        public string Validate { get; set; }

        public class Key2Fa
        {
            public uint? FkAccount { get; set; }
            public string SecretKey { get; set; }
            public int StepInSeconds { get; set; }
            public int TotpSize { get; set; }
            public OtpHashMode HashMode { get; set; }

        }
    }
}
