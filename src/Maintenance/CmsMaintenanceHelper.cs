/*
 * Declares an empty maintenance helper class with no members.
 */
namespace QuaraNo.Cms.Maintenance
{
    public class CmsMaintenanceHelper
    {
    }
}
