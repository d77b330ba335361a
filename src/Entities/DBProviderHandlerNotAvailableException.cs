/*
 * Exception with a fixed message and the HttpStatusCodes.Error status, used when no database
 * provider handler is available.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class DBProviderHandlerNotAvailableException : CmsExceptionBase
	{
		public DBProviderHandlerNotAvailableException()
			: base(HttpStatusCodes.Error, "Database provider handler not available") { }

	}
}
