using System;
using System.Reflection;
using System.IO;

namespace Ixmebex.EnterpriseLibrary.Common
{
	public class AssemblyHelper
	{
		private Assembly _Assembly;
		
		public Assembly Assembly
		{
			get { return _Assembly; }
			set { _Assembly = value; }
		}
		
		public AssemblyHelper(Assembly assembly)
		{
			_Assembly = assembly;
		}
		
		public string Title
		{
			get
			{
				// Only attributes declared on this assembly are read (inherit is false), and the
				// first one found supplies the title.
				object[] attributes = _Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute),false);
				if(attributes.Length>0)
				{
					AssemblyTitleAttribute titleAttribute=(AssemblyTitleAttribute)attributes[0];
					if (titleAttribute.Title!="")
					{
						return titleAttribute.Title;
					}
				}
				// Reached when the attribute is absent or its title is empty; for example, a
				// CodeBase ending in Tools.dll yields Tools.
				return Path.GetFileNameWithoutExtension(_Assembly.CodeBase);
			}
		}

		public string Version
		{
			get { return _Assembly.GetName().Version.ToString(); }
		}

		public string Description
		{
			get
			{
				object[] attributes = _Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute),false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		public string Product
		{
			get
			{
				object[] attributes = _Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute),false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}
		
		public string Copyright
		{
			get
			{
				object[] attributes = _Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute),false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		public string Company
		{
			get
			{
				object[] attributes = _Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute),false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
	}
}
