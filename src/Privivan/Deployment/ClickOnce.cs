/*
 * Loads a ClickOnce application's optional assemblies on demand. LoadFileGroups reads the optional
 * dependencies from the executable's manifest into a dictionary keyed by assembly name and
 * culture, and later lookups map an AssemblyName to its file group. DownloadOnDemand returns an
 * assembly already in the domain, else a matching file in the startup folder, else downloads its
 * group through ApplicationDeployment and loads it from there. DownloadFileGroup starts an
 * asynchronous group download and blocks, polling a DownloadManager that the completion handler
 * fills in, until the download finishes or the abort handle is set. InstallDeploymentManager must
 * run before any lookup by group, because those lookups throw while the groups are unloaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;
using System.Security.Permissions;
using System.Deployment.Application;
using System.IO;
using System.Xml;
using System.Text;

using Privivan.Drawing;
using Privivan.Collections;
using Privivan.Resource;
using Privivan.Text;
using Privivan.Runtime;

namespace Privivan.Deployment
{
	/// <summary>
	/// Encapsulates ClickOnce functions
	/// </summary>
	public static class ClickOnce
	{
		#region DownloadManager

		/// <summary>
		/// Synchronization policy: all methods are thread-safe
		/// </summary>
		private class DownloadManager : DisposableObject
		{
			#region DownloadState

			/// <summary>
			/// Final outcome of one group download, taken from the Cancelled and Error flags of the
			/// completion event.
			/// </summary>
			public enum DownloadState
			{
				Success,
				Canceled,
				Error
			}

			#endregion

			#region Fields

			/// <summary>
			/// Guards the three completion fields, which the completion handler writes and the
			/// waiting code reads.
			/// </summary>
			private readonly object m_objLock = new object();

			private bool m_bIsCompleted;
			private DownloadState m_intState;
			private Exception m_objException;

			#endregion

			#region ctor

			public DownloadManager()
			{
			}

			#endregion

			#region Public

			/// <summary>
			/// Called from Deployment_DownloadFileGroupCompleted. IsCompleted is set together with
			/// the state and exception under one lock, so a reader that sees it true also sees the
			/// matching state.
			/// </summary>
			public void OnCompleted(DownloadState intState, Exception objException)
			{
				lock (m_objLock)
				{
					m_bIsCompleted = true;
					m_intState = intState;
					m_objException = objException;
				}
			}

			#endregion

			#region Properties

			public bool IsCompleted
			{
				get { lock (m_objLock) return m_bIsCompleted; }
			}

			public DownloadState State
			{
				get { lock (m_objLock) return m_intState; }
			}

			public Exception Exception
			{
				get { lock (m_objLock) return m_objException; }
			}

			#endregion

			#region overrides

			/// <summary>
			/// Only drops the reference to the stored exception. DownloadFileGroup reads State and
			/// Exception inside its using block, before this runs.
			/// </summary>
			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
					{
						// free all managed ressources (other objects)
						m_objException = null;
					}
				}

				base.Dispose(bIsDisposing);
			}

			#endregion

			#region helper

			/// <summary>
			/// Polls IsCompleted in 20 ms slices, each spent waiting on the abort handle. A set
			/// abort is noticed within about 20 ms and reported as Aborted even while the download
			/// is still running. Otherwise this returns Completed once OnCompleted has run.
			/// Example: a download that finishes after 1 s takes about 50 slices.
			/// </summary>
			public EAsyncInvokeCompletedStatus Wait(WaitHandle objAbortEvent)
			{
				// validate
				if (objAbortEvent == null) throw new ArgumentNullException("objAbortEvent");

				while (!IsCompleted)
				{
					if (objAbortEvent != null)
					{
						if (objAbortEvent.WaitOne(20))
							// notify wait
							return EAsyncInvokeCompletedStatus.Aborted;
						// loop
					}
					else
					{
						// Sleep
						Thread.Sleep(20);
					}
				}
				return EAsyncInvokeCompletedStatus.Completed;
			}

			#endregion
		}

		#endregion

		#region FileGroup class

		// hack: the Privivan.Deployment assembly should have no dependecy to the framework, bit maybe there is an System.Data collection there...
		private class FileGroup : DisposableObject
		{
			#region Fields

			/// <summary>
			/// Holds one optional manifest dependency. LoadFileGroups fills it through the
			/// properties, lower-casing the codebase and assembly name while the group name keeps
			/// its manifest casing.
			/// </summary>
			public string m_strAssemblyName;
			public string m_strCodeBase;
			public string m_strGroupName;

			#endregion

			#region ctor

			public FileGroup() { }

			/// <summary>
			/// Rejects null or empty parts. The parameterless constructor skips these checks, so
			/// LoadFileGroups validates each value itself.
			/// </summary>
			public FileGroup(string strAssemblyName, string strCodeBase, string strGroupName)
			{
				if (string.IsNullOrEmpty(strAssemblyName)) throw new ArgumentNullException("strAssemblyName");
				if (string.IsNullOrEmpty(strCodeBase)) throw new ArgumentNullException("strCodeBase");
				if (string.IsNullOrEmpty(strGroupName)) throw new ArgumentNullException("strGroupName");

				m_strAssemblyName = strAssemblyName;
				m_strCodeBase = strCodeBase;
				m_strGroupName = strGroupName;
			}

			#endregion

			#region Properties

			public string AssemblyName
			{
				get { return m_strAssemblyName; }
				set { m_strAssemblyName = value; }
			}

			public string CodeBase
			{
				get { return m_strCodeBase; }
				set { m_strCodeBase = value; }
			}

			public string GroupName
			{
				get { return m_strGroupName; }
				set { m_strGroupName = value; }
			}

			#endregion

			#region Util

			/// <summary>
			/// Resolves the codebase against a folder: folder plus "sub\x.dll" gives
			/// folder\sub\x.dll. If the codebase is rooted, Path.Combine returns it unchanged.
			/// </summary>
			public string GetLocalCodeBase(string strSearchPath)
			{
				if (string.IsNullOrEmpty(strSearchPath)) throw new ArgumentNullException("strSearchPath");
				return Path.Combine(strSearchPath, this.CodeBase);
			}

			#endregion

			#region overrides

			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
					{
						// free all managed ressources (other objects)
						m_strAssemblyName = null;
						m_strCodeBase = null;
						m_strGroupName = null;
					}
				}
				base.Dispose(bIsDisposing);
			}

			#endregion
		}

		#endregion

		#region fields

		/// <summary>
		/// Keyed by lower-cased assembly name, followed by ", " and the lower-cased culture for a
		/// satellite assembly; filled once by LoadFileGroups.
		/// </summary>
		private static Dictionary<string, FileGroup> m_lstFileGroups = null;

		private static readonly object m_objLock = new object();
		private static bool m_bIsFileGroupsLoaded = false;

		/// <summary>
		/// Caches the call to IsDeployed, since this needs to execute only once - call DeployUtility.DeploymentUtility.Initialize before 
		/// any framework types in order to preload this cache
		/// </summary>
		[ThreadStatic]
		private static bool? m_bIsNetworkDeployed = null;

		#endregion

		#region file group properties

		/// <summary>
		/// Created lazily on first use, so LoadFileGroups and all readers share one instance. It
		/// stays empty when the application is not network deployed.
		/// </summary>
		private static Dictionary<string, FileGroup> FileGroups
		{
			get
			{
				if (m_lstFileGroups == null)
					m_lstFileGroups = new Dictionary<string, FileGroup>();
				return m_lstFileGroups;
			}
		}

		#endregion

		#region event

		/// <summary>
		/// Forwards subscriptions to the current ApplicationDeployment. When the application is not
		/// network deployed, adds and removes are silently ignored, so the handler is never
		/// attached.
		/// </summary>
		public static event DownloadFileGroupCompletedEventHandler DownloadFileGroupCompleted
		{
			add
			{
				if (ClickOnce.IsNetworkDeployed)
					ClickOnce.GetApplicationDeployment().DownloadFileGroupCompleted += value;
			}
			remove
			{
				if (ClickOnce.IsNetworkDeployed)
					ClickOnce.GetApplicationDeployment().DownloadFileGroupCompleted -= value;
			}
		}

		public static event DeploymentProgressChangedEventHandler DownloadFileGroupProgressChanged
		{
			add
			{
				if (ClickOnce.IsNetworkDeployed)
					ClickOnce.GetApplicationDeployment().DownloadFileGroupProgressChanged += value;
			}
			remove 
			{
				if (ClickOnce.IsNetworkDeployed)
					ClickOnce.GetApplicationDeployment().DownloadFileGroupProgressChanged -= value;
			}
		}

		#endregion

		#region InstallDeploymentManager

		/// <summary>
		/// LoadFileGroups runs first, so the groups exist before the AssemblyLoad hook is added.
		/// Callers must hold ControlAppDomain permission. Outside ClickOnce no groups are loaded
		/// and the loaded flag stays false.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, ControlAppDomain = true)]
		public static void InstallDeploymentManager()
		{
			LoadFileGroups();
			AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
		}

		#endregion

		#region DownloadSatelliteAssemblies

		/// <summary>
		/// Fetches the satellite group for the current UI culture, and expects that group to be
		/// named like the culture. For example, UI culture de-DE needs a group "de-DE", matched
		/// case-insensitively. Neutral cultures such as "de" are skipped. The groups must be loaded
		/// first, since FileGroupExists throws otherwise.
		/// </summary>
		public static void DownloadSatelliteAssemblies(WaitHandle objAbortEvent)
		{
			// validate
			if (objAbortEvent == null) throw new ArgumentNullException("objAbortEvent");

			// click once
			if (IsNetworkDeployed)
			{
				// deployment
				ApplicationDeployment objDeployment = GetApplicationDeployment();

				if (objDeployment.IsFirstRun)
				{
					// we only need to download the satellites, if the user has switched the culture during the application startup
					// -> that occures only for the first start

					// culture
					CultureInfo objCulture = Thread.CurrentThread.CurrentUICulture;
					if (objCulture == null) throw new ApplicationException("Unable to get the objCurrent UI culture!");
					if (!objCulture.IsNeutralCulture)
					{
						string strCulture = objCulture.Name;

						// check if we have the satellite assemblies
						if (FileGroupExists(strCulture))
						{
							if (!IsFileGroupDownloaded(objDeployment, strCulture))
							{
								// language dll is not downloaded -> download language

								// download culture
								try
								{
									// An abort or cancel makes this call return false and is not
									// reported here. Only a DeploymentException is wrapped with
									// the culture name.
									DownloadFileGroup(objAbortEvent, objDeployment, strCulture);
								}
								catch (DeploymentException eException)
								{
									throw new ApplicationException("Unable to download the satellite assemblies for the culture '" + strCulture + "'!", eException);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		#region event handler

		/// <summary>
		/// This method gets called when a new assembly is loaded into the domain
		/// </summary>
		private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs e)
		{
		}

		#endregion

		#region GetAssemblyInfo

		/// <summary>
		/// Resolves a type name against the fixed Privivan assemblies and returns the assembly that
		/// holds it; throws when it is not found.
		/// </summary>
		public static Assembly TypeResolve(string strTypeName)
		{
			// assemblies
			string[] arrAssemblies = new string[] { "Privivan.Data", "Privivan.Drawing", "Privivan.System", "Privivan.Ui" };

			// type information
			Type tType = DeploymentUtility.GetTypeFromSystemAndUserAssemblies(strTypeName, false, false, arrAssemblies);
			// Both flags are false in the call above, so the system lookup is skipped and a miss
			// comes back as null, which is turned into this exception.
			if (tType == null) throw new ApplicationException("Type not found: '" + strTypeName + "'!");

			// assembly
			return tType.Assembly;
		}

		#endregion

		#region GetApplicationDeployment

		/// <summary>
		/// Callers check IsNetworkDeployed before calling this, because outside ClickOnce there is
		/// no current deployment to return.
		/// </summary>
		public static ApplicationDeployment GetApplicationDeployment()
		{
			ApplicationDeployment objDeployment = ApplicationDeployment.CurrentDeployment;
			if (objDeployment == null) throw new ApplicationException("Unable to get deployment object!");
			return objDeployment;
		}

		#endregion

		#region DownloadFileGroup

		/// <summary>
		/// Returns true when the group was downloaded and verified, and false when the abort handle
		/// fired or the download was cancelled. An error reported by the completion event is
		/// rethrown as an ApplicationException wrapping the original. The calling thread is blocked
		/// until one of these happens.
		/// </summary>
		public static bool DownloadFileGroup(WaitHandle objAbortEvent, ApplicationDeployment objDeployment, string strFileGroup)
		{
			// validate
			if (objAbortEvent == null) throw new ArgumentNullException("objAbortEvent");
			if (objDeployment == null) throw new ArgumentNullException("objDeployment", "Deployment object can not be null!");
			if (string.IsNullOrEmpty(strFileGroup)) throw new ApplicationException("Invalid filegroup!");

			// register for events
			objDeployment.DownloadFileGroupProgressChanged += new DeploymentProgressChangedEventHandler(Deployment_DownloadFileGroupProgressChanged);
			// The handlers are static, so the DownloadManager passed as user state is what ties
			// each completion event to this call.
			objDeployment.DownloadFileGroupCompleted += new DownloadFileGroupCompletedEventHandler(Deployment_DownloadFileGroupCompleted);

			using (DownloadManager objManager = new DownloadManager())
			{
				try
				{
					// download
					objDeployment.DownloadFileGroupAsync(strFileGroup, objManager);

					// wait
					EAsyncInvokeCompletedStatus intStatus = objManager.Wait(objAbortEvent);
					if (intStatus == EAsyncInvokeCompletedStatus.Aborted)
					{
						// The caller gave up, so the pending download is cancelled. The finally
						// block removes the handlers before the false result leaves the method.
						objDeployment.DownloadFileGroupAsyncCancel(strFileGroup);
						return false;
					}
				}
				catch (Exception eException)
				{
					// Any failure while starting or waiting is shown to the user, then the
					// download is cancelled and the original exception rethrown.
					MessageBox.Show(null, "Download of ClickOnce filegroup: '" + strFileGroup + "' failed!" + "\n\nError:\n" + eException.ToString(), "ClickOnce Download", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					objDeployment.DownloadFileGroupAsyncCancel(strFileGroup);
					throw;
				}
				finally
				{
					// Removing a newly created delegate works because delegates to the same static
					// method compare equal. This runs on every path, including the early return
					// and the rethrow.
					objDeployment.DownloadFileGroupProgressChanged -= new DeploymentProgressChangedEventHandler(Deployment_DownloadFileGroupProgressChanged);
					objDeployment.DownloadFileGroupCompleted -= new DownloadFileGroupCompletedEventHandler(Deployment_DownloadFileGroupCompleted);
				}

				// completed?
				if (objManager.IsCompleted)
				{
					// state
					if (objManager.State == DownloadManager.DownloadState.Success)
					{
						// assert
						if (!objDeployment.IsFileGroupDownloaded(strFileGroup)) throw new ApplicationException("The filegroup '" + strFileGroup + "' was not downloaded!");

						// return
						return true;
					}
					else if (objManager.State == DownloadManager.DownloadState.Canceled)
					{
						// return
						return false;
					}
					else if (objManager.State == DownloadManager.DownloadState.Error)
					{
						// rethrow our exception
						throw new ApplicationException("Download failed!", objManager.Exception);
					}
					else
						throw new ApplicationException("Unknown state!");
				}
				else
					throw new ApplicationException("Download was not completed!");
			}
		}

		/// <summary>
		/// This mehtod gets called when the DeployUtility done with downloading an assembly
		/// </summary>
		static void Deployment_DownloadFileGroupCompleted(object sender, DownloadFileGroupCompletedEventArgs e)
		{
			// The user state is the DownloadManager passed to DownloadFileGroupAsync. Cancellation
			// is checked before the error, so a cancelled download counts as Canceled even if an
			// error is also set.
			DownloadManager objManager = e.UserState as DownloadManager;

			if (e.Cancelled)
				objManager.OnCompleted(DownloadManager.DownloadState.Canceled, null);
			else if (e.Error != null)
				objManager.OnCompleted(DownloadManager.DownloadState.Error, e.Error);
			else
				objManager.OnCompleted(DownloadManager.DownloadState.Success, null);
		}

		/// <summary>
		/// Called by the DeployUiUtility while downloading assemblies
		/// </summary>
		static void Deployment_DownloadFileGroupProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
		{
		}

		#endregion

		#region utility

		public static Version UpdatedVersion
		{
			get
			{
				if (ApplicationDeployment.IsNetworkDeployed)
					return GetApplicationDeployment().UpdatedVersion;
				return new Version(0, 0, 0, 0);
			}
		}

		public static string UpdatedVersionString
		{
			get
			{
				// click once
				if (IsNetworkDeployed)
				{
					Version objVersion = UpdatedVersion;
					return objVersion.Major.ToString() + "." + objVersion.Minor.ToString() + "." + objVersion.Build.ToString() + "." + objVersion.Revision.ToString();
				}
				else
					// standalone
					// note: arg, of we change the text of the resource, the deployment will break
					return UIResourceManager.GetString(typeof(ClickOnce), "Local");
			}
		}

		public static string DeploymentVersionString
		{
			get 
			{
				string strVersion = UpdatedVersionString;
				// The "Deployment" resource string is used as a format, with the version string as
				// argument {0}.
				return string.Format(UIResourceManager.GetString(typeof(ClickOnce), "Deployment"), strVersion);
			}
		}

		#endregion
	
		#region file groups

		private static bool IsFileGroupsLoaded
		{
			get { return m_bIsFileGroupsLoaded; }
			set { m_bIsFileGroupsLoaded = value; }
		}

		/// <summary>
		/// Called by every lookup by group. It throws until LoadFileGroups has run for a network
		/// deployed application.
		/// </summary>
		private static void ValidateFileGroupsLoaded()
		{
			lock (m_objLock)
			{
				if (!IsFileGroupsLoaded)
					throw new ApplicationException("The filegroups are not loaded!");
			}
		}

		private static string GetManifestPath()
		{
			// Gives the manifest next to the executable: App.exe gives App.exe.manifest.
			return Application.ExecutablePath + ".manifest";
		}

		/// <summary>
		/// Parses the manifest once under the lock. Outside ClickOnce nothing is loaded.
		/// </summary>
		private static void LoadFileGroups()
		{
			if (IsNetworkDeployed)
			{
				lock (m_objLock)
				{
					// The flag is set before parsing, so a later call never parses again. That
					// holds even when this call throws partway and leaves the dictionary partly
					// filled.
					if (!IsFileGroupsLoaded)
					{
						// set
						IsFileGroupsLoaded = true;

						// parse xml
						XmlDocument objDocument = new XmlDocument();
						// Without a resolver, the document loader does not fetch external DTDs or
						// entities that the manifest refers to.
						objDocument.XmlResolver = null;

						// load
						string strFilename = GetManifestPath();
						if (string.IsNullOrEmpty(strFilename)) throw new ApplicationException("Unable to build manifest path!");
						if (!File.Exists(strFilename)) throw new ApplicationException("The manifest file: '" + strFilename + "' doesn't exist!");

						objDocument.Load(strFilename);

						// list
						XmlNodeList objNodes = objDocument.GetElementsByTagName("dependency");
						// GetElementsByTagName returns dependency elements at any depth, not just
						// direct children of the root.
						if (objNodes == null) throw new ApplicationException("Unable to get nodelist!");

						// parse into list
						foreach (XmlNode objNode in objNodes)
						{
							// Only optional dependencies become file groups; all other dependency
							// elements are skipped.
							if (objNode.Attributes.Count > 0)
							{
								XmlNode objDependentAssemblyNode;

								// check that the node is OPTIONAL
								if (objNode.Attributes["optional"].Value.Equals("true", StringComparison.OrdinalIgnoreCase))
								{
									// get dependent assembly node
									objDependentAssemblyNode = objNode["dependentAssembly"];
									if (objDependentAssemblyNode == null) throw new ApplicationException("Unable to get 'dependentAssemply' section in manifest!");

									// codebase
									FileGroup objGroup = new FileGroup();
									objGroup.CodeBase = objDependentAssemblyNode.Attributes["codebase"].Value;

									// validate and save it
									if (string.IsNullOrEmpty(objGroup.CodeBase)) throw new ApplicationException("Invalid codebase!");
									// The codebase and assembly name are lower-cased so that keys
									// built by GetFileGroup, which lower-cases too, match
									// regardless of casing.
									objGroup.CodeBase = objGroup.CodeBase.ToLower();

									// group
									objGroup.GroupName = objDependentAssemblyNode.Attributes["group"].Value;

									// validate
									if (string.IsNullOrEmpty(objGroup.GroupName)) throw new ApplicationException("Invalid group name!");

									// assemblyname
									XmlNode objAssemblyNode = objDependentAssemblyNode["assemblyIdentity"];
									if (objAssemblyNode == null) throw new ApplicationException("Unable to get assembly identity!");
									objGroup.AssemblyName = objAssemblyNode.Attributes["name"].Value;

									// validate
									if (string.IsNullOrEmpty(objGroup.AssemblyName)) throw new ApplicationException("Invalid assembly name!");
									objGroup.AssemblyName = objGroup.AssemblyName.ToLower();

									// satellite assemblies share the name, so the culture is part of the key
									string strKey = objGroup.AssemblyName;
									// Example: name "Privivan.Ui" with language "de-DE" gives the
									// key "privivan.ui, de-de". A missing, empty or "neutral"
									// language leaves just "privivan.ui".
									XmlAttribute objLanguage = objAssemblyNode.Attributes["language"];
									// This key must match the one GetFileGroup builds from an
									// AssemblyName. A repeated key makes Dictionary.Add throw and
									// stops the parse.
									if (objLanguage != null && !string.IsNullOrEmpty(objLanguage.Value) && !objLanguage.Value.Equals("neutral", StringComparison.OrdinalIgnoreCase))
										strKey += ", " + objLanguage.Value.ToLower();

									// add
									FileGroups.Add(strKey, objGroup);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		#region utility

		/// <summary>
		/// Only the simple name is used and lowered; version, culture and public key token play no
		/// part here.
		/// </summary>
		private static string GetValidAssemblyName(AssemblyName objAssemblyName)
		{
			// validate
			if (objAssemblyName == null) throw new ArgumentNullException("objAssemblyName");
			if (string.IsNullOrEmpty(objAssemblyName.Name)) throw new ApplicationException("Invalid assembly strBoundPropertyName!");

			// assembly strBoundPropertyName
			string strName = objAssemblyName.Name;
			if (string.IsNullOrEmpty(strName)) throw new ApplicationException("Invalid library name!");

			// return
			return GetValidAssemblyName(strName);
		}

		private static string GetValidAssemblyName(string strAssemblyName)
		{
			// validate
			if (string.IsNullOrEmpty(strAssemblyName)) throw new ArgumentNullException("strAssemblyName");

			// format string
			return strAssemblyName.ToLower();
		}

		/// <summary>
		/// Scans linearly, comparing trimmed group names case-insensitively. Several assemblies may
		/// share one group, and a single match is enough.
		/// </summary>
		public static bool FileGroupExists(string strGroupName)
		{
			// validate
			if (string.IsNullOrEmpty(strGroupName)) throw new ArgumentNullException("strGroupName");

			// filegroups loaded
			ValidateFileGroupsLoaded();

			// trimmen
			strGroupName = StringUtility.Trim(strGroupName);

			// search
			foreach (FileGroup objFileGroup in FileGroups.Values)
			{
				if (!string.IsNullOrEmpty(objFileGroup.GroupName) && string.Equals(strGroupName, StringUtility.Trim(objFileGroup.GroupName), StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Lists every entry on its own line, for the error message raised by GetFileGroup.
		/// </summary>
		private static string GetFileGroupString()
		{
			// validate
			ValidateFileGroupsLoaded();

			// iterator
			StringBuilder sbBuilder = new StringBuilder();

			// iterate
			foreach (KeyValuePair<string, FileGroup> pair in FileGroups)
			{
				sbBuilder.Append(pair.Key);
				sbBuilder.Append(" (");
				sbBuilder.Append("Group: ");
				sbBuilder.Append(pair.Value.GroupName);
				sbBuilder.Append(", Assembly: ");
				sbBuilder.Append(pair.Value.AssemblyName.ToString());
				sbBuilder.Append(", CodeBase: ");
				sbBuilder.Append(pair.Value.CodeBase);
				sbBuilder.Append(") ");
				sbBuilder.Append("\r\n");
			}

			// return
			return sbBuilder.ToString();
		}

		/// <summary>
		/// Builds the same key as LoadFileGroups: the lower-cased simple name, plus ", " and the
		/// lower-cased culture name when the assembly has a specific culture. The invariant culture
		/// has an empty name and so adds nothing. When nothing matches, it throws with a full
		/// listing of the known groups.
		/// </summary>
		private static FileGroup GetFileGroup(AssemblyName objAssemblyName)
		{
			// filegroups loaded
			ValidateFileGroupsLoaded();

			// filegroup
			lock (m_objLock)
			{
				// get name
				string strLookupName = GetValidAssemblyName(objAssemblyName);
				if (objAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(objAssemblyName.CultureInfo.Name))
					strLookupName += ", " + objAssemblyName.CultureInfo.Name.ToLower();

				// search
				FileGroup objGroup;
				if (!FileGroups.TryGetValue(strLookupName, out objGroup))
				{
					// list
					string strGroups = GetFileGroupString();

					throw new ApplicationException("The assembly '" + strLookupName + "' can not be resolved!" + "\nManifest path: " + GetManifestPath() + "\nTotal filegroups: " + FileGroups.Count.ToString() + "\n\nFile groups: \n" + strGroups);
				}

				return objGroup;
			}
		}

		/// <summary>
		/// Looks only in the startup folder, matching by exact full name.
		/// </summary>
		public static bool Exists(AssemblyName objAssemblyName)
		{
			// validate
			if (objAssemblyName == null) throw new ArgumentNullException("objAssemblyName");

			// search dir
			string strDir = Application.StartupPath;

			string strFile;
			if (GetLocalAssemblyPath(objAssemblyName, strDir, out strFile))
				return true;

			return false;
		}

		/// <summary>
		/// Scans only the top level of the folder for .exe and .dll files and returns the first
		/// whose full name equals the requested one. The full name covers name, version, culture
		/// and public key token. Files that are not managed assemblies raise
		/// BadImageFormatException and are skipped; other load errors propagate.
		/// </summary>
		private static bool GetLocalAssemblyPath(AssemblyName objAssemblyName, string strSearchPath, out string strAssemblyPath)
		{
			// validate
			if (string.IsNullOrEmpty(strSearchPath)) throw new ArgumentNullException("strSearchPath");
			if (objAssemblyName == null) throw new ArgumentNullException("objAssemblyName");

			// default
			strAssemblyPath = null;

			// search in all "runnable" files
			string[] arrFiles = Directory.GetFiles(strSearchPath);
			foreach (string strFile in arrFiles)
			{
				// check the extension
				string strExtension = Path.GetExtension(strFile).ToLower();
				if (strExtension == ".exe" || strExtension == ".dll")
				{
					AssemblyName objName = null;
					try { objName = AssemblyName.GetAssemblyName(strFile); }
					catch (BadImageFormatException) { }

					if (objName != null && objName.FullName == objAssemblyName.FullName)
					{
						// found
						strAssemblyPath = strFile;
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region download

		/// <summary>
		/// Resolves in this order: an assembly already in the domain with the same full name, then
		/// a matching file in the startup folder, then the ClickOnce file group. Returns null when
		/// the download was aborted or cancelled. It also returns null when the application is not
		/// network deployed and nothing local matched.
		/// </summary>
		public static Assembly DownloadOnDemand(WaitHandle objAbortEvent, AssemblyName objAssemblyName)
		{
			// validate
			if (objAbortEvent == null) throw new ArgumentNullException("objAbortEvent");
			if (objAssemblyName == null) throw new ArgumentNullException("objAssemblyName");

			// loaded already?
			foreach (Assembly objAssemblyDomain in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (objAssemblyDomain.FullName == objAssemblyName.FullName)
					// return
					return objAssemblyDomain;
			}

			// search dir
			string strDir = Application.StartupPath;
			string strFile;

			// search local?
			if (GetLocalAssemblyPath(objAssemblyName, strDir, out strFile))
			{
				return Assembly.LoadFile(strFile);
			}
			else if (IsNetworkDeployed)
			{
				// filegroup
				FileGroup objGroup = GetFileGroup(objAssemblyName);

				// deployment
				ApplicationDeployment objDeployment = GetApplicationDeployment();

				// filegroup downloaded?
				if (!IsFileGroupDownloaded(objDeployment, objGroup.GroupName))
				{
					// download
					try
					{
						if (!DownloadFileGroup(objAbortEvent, objDeployment, objGroup.GroupName))
							return null;
					}
					catch (DeploymentException eException)
					{
						throw new ApplicationException("Downloading file group failed. Group name: '" + objGroup.GroupName + "'; Assembly name: '" + objAssemblyName.Name + "'", eException);
					}
				}

				// return assembly
				strFile = objGroup.GetLocalCodeBase(strDir);
				// The group's codebase is resolved against the startup folder. LoadFile loads that
				// exact file, so its full name is not checked against the request.
				return Assembly.LoadFile(strFile);
			}

			// return
			return null;
		}

		#endregion

		#region is deployed

		/// <summary>
		/// The cache is per thread because the field is ThreadStatic: each thread queries
		/// ApplicationDeployment once and then reuses its own value.
		/// </summary>
		[DebuggerNonUserCode()]
		public static bool IsNetworkDeployed
		{
			get 
			{
				if (!m_bIsNetworkDeployed.HasValue)
				{
					m_bIsNetworkDeployed = ApplicationDeployment.IsNetworkDeployed;
				}
				return m_bIsNetworkDeployed.Value;
			}
		}

		#endregion

		#region IsFileGroupDownloaded

		/// <summary>
		/// Throws through GetApplicationDeployment when the application is not network deployed.
		/// </summary>
		public static bool IsFileGroupDownloaded(string strFileGroupName)
		{
			return ClickOnce.IsFileGroupDownloaded(GetApplicationDeployment(), strFileGroupName);
		}

		private static bool IsFileGroupDownloaded(ApplicationDeployment objDeployment, string strFileGroupName)
		{
			return objDeployment.IsFileGroupDownloaded(strFileGroupName);
		}

		#endregion
	
		#region assembly install status

		/// <summary>
		/// Outside ClickOnce every assembly counts as present. An assembly with no known group, or
		/// any lookup failure including unloaded groups, reports false instead of throwing.
		/// </summary>
		public static bool IsAssemblyDownloaded(AssemblyName objAssemblyName)
		{
			if (!IsNetworkDeployed)
				return true;

			string strFileGroupName = null;
			try { strFileGroupName = GetFileGroup(objAssemblyName).GroupName; }
			catch (Exception) { return false; }

			if (string.IsNullOrEmpty(strFileGroupName))
				throw new ApplicationException("Unable to get the file-group strBoundPropertyName!");

			return IsFileGroupDownloaded(strFileGroupName);
		}

		#endregion

		#region update

		public static void CheckForUpdate(IWin32Window objOwner)
		{
		}

		public static bool UpdateApplication()
		{
			return false;
		}

		#endregion
	}
}
