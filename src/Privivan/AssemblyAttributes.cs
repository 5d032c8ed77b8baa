/*
 * Declares seven sealed assembly-level attributes for contact details: two email kinds and five
 * URL kinds. None adds state or logic; each constructor hands its strings to EmailAddressAttribute
 * or WebsiteUrlAttribute, so any storage or checking happens there. Reflection on the assembly
 * tells them apart by type alone.
 */
using System;

namespace Privivan
{
	/// <summary>
	/// AllowMultiple=false makes a second instance on one assembly a compile error, so each kind
	/// carries at most one value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class SupportEmailAddressAttribute : EmailAddressAttribute
	{
		/// <summary>
		/// This overload adds a display label to the address; the one-argument overload leaves the
		/// label to the base class.
		/// </summary>
		public SupportEmailAddressAttribute(string strDisplayName, string strEmailAddress) : base(strDisplayName, strEmailAddress)
		{
		}

		public SupportEmailAddressAttribute(string strEmailAddress) : base(strEmailAddress)
		{
		}
	}

	/// <summary>
	/// Same shape as the support attribute, so only the exact type separates the company address
	/// from the support one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class CompanyEmailAddressAttribute : EmailAddressAttribute
	{
		public CompanyEmailAddressAttribute(string strDisplayName, string strEmailAddress) : base(strDisplayName, strEmailAddress)
		{
		}

		public CompanyEmailAddressAttribute(string strEmailAddress) : base(strEmailAddress)
		{
		}
	}

	/// <summary>
	/// URL kinds follow the same pattern but derive from WebsiteUrlAttribute and take a URL string.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class ProductFacebookPageUrlAttribute : WebsiteUrlAttribute
	{
		public ProductFacebookPageUrlAttribute(string strDisplayName, string strUrl) : base(strDisplayName, strUrl)
		{
		}

		public ProductFacebookPageUrlAttribute(string strUrl) : base(strUrl)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class CompanyFacebookPageUrlAttribute : WebsiteUrlAttribute
	{
		public CompanyFacebookPageUrlAttribute(string strDisplayName, string strUrl) : base(strDisplayName, strUrl)
		{
		}

		public CompanyFacebookPageUrlAttribute(string strUrl) : base(strUrl)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class SupportWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public SupportWebsiteUrlAttribute(string strDisplayName, string strUrl) : base(strDisplayName, strUrl)
		{
		}

		public SupportWebsiteUrlAttribute(string strUrl) : base(strUrl)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class ProductWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public ProductWebsiteUrlAttribute(string strDisplayName, string strUrl) : base(strDisplayName, strUrl)
		{
		}

		public ProductWebsiteUrlAttribute(string strUrl) : base(strUrl)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=true)]
	public sealed class CompanyWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public CompanyWebsiteUrlAttribute(string strDisplayName, string strUrl) : base(strDisplayName, strUrl)
		{
		}

		public CompanyWebsiteUrlAttribute(string strUrl) : base(strUrl)
		{
		}
	}
}
