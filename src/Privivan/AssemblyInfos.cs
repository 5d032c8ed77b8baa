using System;

namespace Privivan
{
	/// <summary>
	/// Describes the e-mail address of a certain company, project or person. (Use <see cref="System.Reflection.AssemblyCompanyAttribute"/> in case you want to describe
	/// an e-mail address of a organization.)
	/// </summary>
	/// <example>
	/// To assign an e-mail address you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="EmailAddressSample" language="CS"/>
	/// </example>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class EmailAddressAttribute : Attribute
	{
		public EmailAddressAttribute(string strDisplayName, string strEmailAddress)
		{
			this.DisplayName = strDisplayName;
			this.EmailAddress = strEmailAddress;
		}

		/// <summary>
		/// With a single argument the address is also used as the display name.
		/// </summary>
		public EmailAddressAttribute(string strEmailAddress)
			: this(strEmailAddress, strEmailAddress)
		{
		}

		public string DisplayName
		{
			get;
			private set;
		}

		public string EmailAddress
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Describes a email address to contact the support of a project or entity (eg. product).
	/// </summary>
	/// <example>
	/// To assign such a support email address you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="SupportEmailAddressSample" language="CS"/>
	/// </example>
	public class SupportEmailAddressAttribute : EmailAddressAttribute
	{
		public SupportEmailAddressAttribute(string strDisplayName, string strEmailAddress)
			: base(strDisplayName, strEmailAddress)
		{
		}

		public SupportEmailAddressAttribute(string strEmailAddress)
			: base(strEmailAddress)
		{
		}
	}

	/// <summary>
	/// Describes the website of a certain company, project or person. (Use <see cref="System.Reflection.AssemblyCompanyAttribute"/> in case you want to describe
	/// the website of an organization.)
	/// </summary>
	/// <example>
	/// To assign a website you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="WebsiteUrlSample" language="CS"/>
	/// </example>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class WebsiteUrlAttribute : Attribute
	{
		public WebsiteUrlAttribute(string strDisplayName, string strUrl)
		{
			this.DisplayName = strDisplayName;
			this.Url = strUrl;
		}

		/// <summary>
		/// With a single argument the URL is also used as the display name.
		/// </summary>
		public WebsiteUrlAttribute(string strUrl)
			: this(strUrl, strUrl)
		{
		}

		public string DisplayName
		{
			get;
			private set;
		}

		public string Url
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Describes the website of a certain product.
	/// </summary>
	/// <example>
	/// To assign such a product website you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="ProductWebsiteUrlSample" language="CS"/>
	/// </example>
	public class ProductWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public ProductWebsiteUrlAttribute(string strDisplayName, string strUrl)
			: base(strDisplayName, strUrl)
		{
		}

		public ProductWebsiteUrlAttribute(string strUrl)
			: base(strUrl)
		{
		}
	}

	/// <summary>
	/// Describes the website of a certain company.
	/// </summary>
	/// <example>
	/// To assign such a company website you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="CompanyWebsiteUrlSample" language="CS"/>
	/// </example>
	public class CompanyWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public CompanyWebsiteUrlAttribute(string strDisplayName, string strUrl)
			: base(strDisplayName, strUrl)
		{
		}

		public CompanyWebsiteUrlAttribute(string strUrl)
			: base(strUrl)
		{
		}
	}

	/// <summary>
	/// Describes the website of the support for the product (eg. some static HTML pages, wiki or similar).
	/// </summary>
	/// <example>
	/// To assign such a support website you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="SupportWebsiteUrlSample" language="CS"/>
	/// </example>
	public class SupportWebsiteUrlAttribute : WebsiteUrlAttribute
	{
		public SupportWebsiteUrlAttribute(string strDisplayName, string strUrl)
			: base(strDisplayName, strUrl)
		{
		}

		public SupportWebsiteUrlAttribute(string strUrl)
			: base(strUrl)
		{
		}
	}

	/// <summary>
	/// Describes the Facebook page of a certain company.
	/// </summary>
	/// <example>
	/// To assign such a Facebook page you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="CompanyFacebookPageUrlSample" language="CS"/>
	/// </example>
	public class CompanyFacebookPageUrlAttribute : WebsiteUrlAttribute
	{
		public CompanyFacebookPageUrlAttribute(string strDisplayName, string strUrl)
			: base(strDisplayName, strUrl)
		{
		}

		public CompanyFacebookPageUrlAttribute(string strUrl)
			: base(strUrl)
		{
		}
	}

	/// <summary>
	/// Describes the Facebook page of a certain product.
	/// </summary>
	/// <example>
	/// To assign such a Facebook page you can add the following code to your AssemblyInfo.cs:
	/// <code include-file="SampleCode.xml" region="ProductFacebookPageUrlSample" language="CS"/>
	/// </example>
	public class ProductFacebookPageUrlAttribute : WebsiteUrlAttribute
	{
		public ProductFacebookPageUrlAttribute(string strDisplayName, string strUrl)
			: base(strDisplayName, strUrl)
		{
		}

		public ProductFacebookPageUrlAttribute(string strUrl)
			: base(strUrl)
		{
		}
	}
}
