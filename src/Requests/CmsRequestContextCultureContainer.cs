/*
 * Keeps the culture chosen for one request context. Each SetCulture overload hands its argument to
 * the shared CultureHelper, stores what the helper returns in RequestedCulture, and returns that
 * same value. CmsRequestContextStack.GetCulture later reads RequestedCulture back.
 */
using System.Globalization;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Requests
{
    public class CmsRequestContextCultureContainer
    {
        private readonly CultureHelper _cultureHelper;

        public CmsRequestContextCultureContainer(CultureHelper cultureHelper)
        {
            _cultureHelper = cultureHelper;
        }

        public virtual CultureInfo RequestedCulture { get; set; }

        public CultureInfo SetCulture(Common.AvailableCultures culture)
        {
            return RequestedCulture = _cultureHelper.SetCulture(culture);
        }

        public CultureInfo SetCulture(CultureInfo ci)
        {
            return RequestedCulture = _cultureHelper.SetCulture(ci);
        }
    }
}
