/*
 * Copies and merges Content Security Policy settings, where each ContentSecurityPolicy is one
 * source list and a ContentSecurityPolicyDirective groups them by property. CopyCsp makes a new
 * policy from an existing one, and CloneDirective applies it to each source-list property to build
 * a separate directive object. The two MergeCsp overloads layer one configuration over another.
 * The directive overload hands each property pair to the policy overload, which writes the
 * source's values into the destination, so the source wins on conflict.
 */
using QuaraNo.Cms;
using QuaraNo.Cms.CSP;


namespace QuaraNo.Cms.CSP
{
	public static class CspExtensions 
	{		
		/// <summary>
		/// Null in gives null out. Otherwise the new instance comes from the ContentSecurityPolicy
		/// copying constructor, so reassigning properties on the copy leaves the source instance as
		/// it was.
		/// </summary>
		public static ContentSecurityPolicy? CopyCsp(this ContentSecurityPolicy? source)
		{
			if (source != null)
			{
				return new ContentSecurityPolicy(source);
			}
			return null;
		}
		
		public static ContentSecurityPolicyDirective? CloneDirective(this ContentSecurityPolicyDirective? source)
		{
			if (source == null) {
				return null;
			}
			// Each property goes through CopyCsp, so a property that is null on the source stays
			// null on the clone instead of becoming an empty policy.
			var result = new ContentSecurityPolicyDirective();
			result.DefaultSrc = source.DefaultSrc.CopyCsp();
			result.BaseUri = source.BaseUri.CopyCsp();
			result.ChildSrc = source.ChildSrc.CopyCsp();
			result.ConnectSrc = source.ConnectSrc.CopyCsp();
			result.FontSrc = source.FontSrc.CopyCsp();
			result.FormAction = source.FormAction.CopyCsp();
			result.ObjectSrc = source.ObjectSrc.CopyCsp();
			result.ScriptSrc = source.ScriptSrc.CopyCsp();
			result.ImageSrc = source.ImageSrc.CopyCsp();
			result.StyleSrc = source.StyleSrc.CopyCsp();
			result.ManifestSrc = source.ManifestSrc.CopyCsp();
			result.FrameSrc = source.FrameSrc.CopyCsp();
			result.MediaSrc = source.MediaSrc.CopyCsp();
			result.WorkerSrc = source.WorkerSrc.CopyCsp();
			result.FrameAncestors = source.FrameAncestors.CopyCsp();
			return result;
		}

		/// <summary>
		/// Merges property by property into destination and returns that same object. A null source
		/// returns destination unchanged.
		/// </summary>
		public static ContentSecurityPolicyDirective? MergeCsp(this ContentSecurityPolicyDirective? source, ContentSecurityPolicyDirective destination)
		{
			if (source != null)
			{
				// A null source property leaves destination's property as is, because the policy
				// overload then returns destination. A null destination property gets a fresh
				// policy filled from the source.
				destination.BaseUri = source.BaseUri.MergeCsp(destination.BaseUri);
				destination.ChildSrc = source.ChildSrc.MergeCsp(destination.ChildSrc);
				destination.ConnectSrc = source.ConnectSrc.MergeCsp(destination.ConnectSrc);
				destination.FontSrc = source.FontSrc.MergeCsp(destination.FontSrc);
				destination.FormAction = source.FormAction.MergeCsp(destination.FormAction);
				destination.ObjectSrc = source.ObjectSrc.MergeCsp(destination.ObjectSrc);
				destination.ScriptSrc = source.ScriptSrc.MergeCsp(destination.ScriptSrc);
				destination.ImageSrc = source.ImageSrc.MergeCsp(destination.ImageSrc);
				destination.StyleSrc = source.StyleSrc.MergeCsp(destination.StyleSrc);
				destination.ManifestSrc = source.ManifestSrc.MergeCsp(destination.ManifestSrc);
				destination.FrameSrc = source.FrameSrc.MergeCsp(destination.FrameSrc);
				destination.MediaSrc = source.MediaSrc.MergeCsp(destination.MediaSrc);
				destination.WorkerSrc = source.WorkerSrc.MergeCsp(destination.WorkerSrc);
				destination.FrameAncestors = source.FrameAncestors.MergeCsp(destination.FrameAncestors);
			}
			return destination;
		}
		public static ContentSecurityPolicy? MergeCsp(this ContentSecurityPolicy source, ContentSecurityPolicy? destination)
		{
			if (source == null) {
				return destination;
			}
			if (destination == null)
			{
				destination = new ContentSecurityPolicy();
			}
			// Only flags that are set on the source override. A null flag keeps the destination's
			// value, so source UnsafeInline false and Data null over destination UnsafeInline true
			// and Data true gives UnsafeInline false and Data true.
			if (source.Source.HasValue){
				destination.Source = source.Source;
			}
			if (source.Data.HasValue)
			{
				destination.Data = source.Data;
			}
			 
			if (source.Blob.HasValue)
			{
				destination.Blob = source.Blob;
			}
			if (source.Http.HasValue)
			{
				destination.Http = source.Http;
			}
			if (source.Https.HasValue)
			{
				destination.Https = source.Https;
			}
			if (source.UnsafeEval.HasValue)
			{
				destination.UnsafeEval = source.UnsafeEval;
			}
			if (source.UnsafeInline.HasValue)
			{
				destination.UnsafeInline = source.UnsafeInline;
			}

			var domains = source.Domains;
			// Domains are only ever added to destination, never removed, and a null or empty list
			// adds nothing.
			if (domains != null && domains.IsEmpty() == false)
			{
				foreach (var item in domains)
				{
					destination.AddDomain( domains);
				}
			}
			
			return destination;
		}
			
			

	}
}
