/*
 * Paging input with a read-only page number, plus a settable page size and Hash.
 */
using System;

namespace QuaraNo.Cms;

public interface iPagerModel
{
	uint? Page { get; }

	uint? PageSize { get; set; }
	DateTime? Hash { get; set; }
}
