using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Cards
{
    /// <summary>
    /// View model for a card form, adding the session request token to the card fields.
    /// </summary>
    public class CardViewModel : CardModel
    {
        /// <summary>
        /// Validated by the session request check ([SessionRequestValidator] on the receiving action), so a post
        /// without a matching token is rejected.
        /// </summary>
        public string SesReq { get; set; }
    }
}
