/*
 * Starts deployment support and finds types by name across assemblies. Initialize installs the
 * ClickOnce manager; if that fails, it asks the user whether to go on without it and exits the
 * application on No. The lookup helpers try the type system first, then assemblies referenced by
 * the entry assembly, then assemblies loaded by partial name. One helper searches the assemblies
 * already loaded in the domain instead. Type and assembly names are matched without regard to
 * case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Privivan.Collections;

namespace Privivan.Deployment
{
	public static class DeploymentUtility
	{
		#region initialize

		/// <summary>
		/// Initialize deployment
		/// </summary>
		public static bool Initialize(bool bInstallDeploymentManager)
		{
			// Returns false only when installation failed and the user declined to continue, after
			// Application.Exit has been called.
			if (bInstallDeploymentManager)
			{
				// deployment
				try
				{
					ClickOnce.InstallDeploymentManager();
				}
				catch (Exception eException)
				{
					if (DialogResult.Yes != MessageBox.Show(null, eException.ToString() + "\n\nDo you want to continue to run the program without Deployment support?\n(Warning: The program might not work properly)", "Install DeploymentManager: ClickOnce", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
					{
						Application.Exit();
						return false;
					}
				}
			}
			return true;
		}

		#endregion

		#region GetTypeFromSystemAndUserAssemblies

		/// <summary>
		/// Searches in this order, and the first hit wins. First comes Type.GetType, ignoring case,
		/// when bCheckSystem is set. Next come referenced assemblies of the entry assembly whose
		/// simple name is listed, skipping the executing assembly. Last, each listed name is loaded
		/// through LoadWithPartialName. Example: listing "Privivan.Ui" matches the reference
		/// privivan.ui.
		/// </summary>
		public static Type GetTypeFromSystemAndUserAssemblies(string strTypeName, bool bCheckSystem, bool bThrowOnError, params string[] arrUserAssemblies)
		{
			if (bCheckSystem)
			{
				Type tType = null;

				try { tType = Type.GetType(strTypeName, false, true); }
				catch { }

				if (tType != null)
					return tType;
			}

			if (arrUserAssemblies != null && arrUserAssemblies.Length > 0)
			{
				// insert into dictionary
				Dictionary<string, string> arrLookup = new Dictionary<string, string>();
				// Names are lower-cased as keys, so two entries differing only in case make
				// Dictionary.Add throw ArgumentException.
				foreach (string strAssemblyName in arrUserAssemblies)
				{
					if (!string.IsNullOrEmpty(strAssemblyName))
					{
						string strName = strAssemblyName.ToLower();
						arrLookup.Add(strName, null);
					}
				}

				// search in all referenced assemblies
				foreach (AssemblyName anAssemblyName in Assembly.GetEntryAssembly().GetReferencedAssemblies())
				{
					string strLookupName = anAssemblyName.Name.ToLower();
					if (arrLookup.ContainsKey(strLookupName))
					{
						// Any failure inside is wrapped into an ApplicationException naming the
						// assembly. That includes the not-loaded exception raised when
						// bThrowOnError is set.
						try
						{
							// load the reference assembly
							Assembly aAssembly = Assembly.Load(anAssemblyName);
							if (aAssembly == null)
							{
								if (bThrowOnError)
									throw new ApplicationException("Unable to load assembly '" + anAssemblyName.FullName + "'!");
							}
							else if (aAssembly != Assembly.GetExecutingAssembly())
							{
								// get type information
								Type tType = aAssembly.GetType(strTypeName, false, true);
								if (tType != null)
									return tType;
							}
						}
						catch (Exception eException)
						{
							throw new ApplicationException("Unable to load the assembly: '" + anAssemblyName.Name + "'", eException);
						}
					}
				}
				// search my name
				foreach (string strAssemblyName in arrUserAssemblies)
				{
					try
					{
						// load from all paths
						Assembly aAssembly = Assembly.LoadWithPartialName(strAssemblyName);
						if (aAssembly == null)
						{
							if (bThrowOnError)
								throw new ApplicationException("Unable to load the assembly '" + strAssemblyName + "'!");
						}
						else
						{
							// get type information
							Type tType = aAssembly.GetType(strTypeName, false, true);
							if (tType != null)
								return tType;
						}
					}
					catch (Exception eException)
					{
						throw new ApplicationException("Unable to load the assembly: '" + strAssemblyName + "'", eException);
					}
				}
			}
			// Reached when nothing matched or no assemblies were listed.
			if (bThrowOnError)
				throw new ApplicationException("Type: '" + strTypeName + "' not found in loaded assemblies!");

			return null;
		}

		/// <summary>
		/// Collects the types of referenced assemblies whose names are not in the list, plus every
		/// type of each listed assembly loaded by partial name. An assembly that is both referenced
		/// and listed is read only through the partial-name load.
		/// </summary>
		public static Type[] GetAllTypesFromSystemAndUserAssemblies(params string[] arrUserAssemblies)
		{
			TypeList lstTypes = new TypeList();

			// insert into dictionary
			Dictionary<string, string> arrLookup = new Dictionary<string, string>();
			foreach (string strAssemblyName in arrUserAssemblies)
			{
				if (!string.IsNullOrEmpty(strAssemblyName))
				{
					string strName = strAssemblyName.ToLower();
					arrLookup.Add(strName, null);
				}
			}

			// search in all referenced assemblies
			foreach (AssemblyName anAssemblyName in Assembly.GetEntryAssembly().GetReferencedAssemblies())
			{
				string strLookupName = anAssemblyName.Name.ToLower();
				if (!arrLookup.ContainsKey(strLookupName))
				{
					try
					{
						// load the reference assembly
						Type[] arrTypes = Assembly.Load(anAssemblyName).GetTypes();
						lstTypes.AddRange(arrTypes);
					}
					catch (Exception eException)
					{
						throw new ApplicationException("Unable to load the assembly: '" + anAssemblyName.Name + "'", eException);
					}
				}
			}
			// search my name
			foreach (string strAssemblyName in arrUserAssemblies)
			{
				try
				{
					// load from all paths
					Type[] arrTypes = Assembly.LoadWithPartialName(strAssemblyName).GetTypes();
					lstTypes.AddRange(arrTypes);
				}
				catch (Exception eException)
				{
					throw new ApplicationException("Unable to load the assembly: '" + strAssemblyName + "'", eException);
				}
			}

			return lstTypes.ToArray();
		}

		/// <summary>
		/// Tries Type.GetType, then each assembly already in the domain in the order GetAssemblies
		/// returns them, always ignoring case. Nothing new is loaded.
		/// </summary>
		public static Type GetTypeFromLoadedAssemblies(string strTypeName, bool bThrowOnError)
		{
			Type tType = Type.GetType(strTypeName, false, true);

			// found?
			if (tType != null)
				return tType;

			// search the "Loaded" assemblies
			Assembly[] arrAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (arrAssemblies != null && arrAssemblies.Length > 0)
			{
				foreach (Assembly aAssembly in arrAssemblies)
				{
					tType = aAssembly.GetType(strTypeName, false, true);
					if (tType != null)
						return tType;
				}
			}

			// return
			if (bThrowOnError)
				throw new ApplicationException("Type: '" + strTypeName + "' not found in loaded assemblies!");

			return null;
		}

		#endregion
	}
}
