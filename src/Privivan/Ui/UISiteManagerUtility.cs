/*
 * Gives UI objects a site created by a site manager, removes and disposes it again, and resolves
 * the site manager from a service provider. An object counts as initialized exactly when its Site
 * is non-null. The DEBUG-only validators use that test before or after initialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace Privivan.Ui
{
	public static class UISiteManagerUtility
	{
		/// <summary>
		/// Any site already assigned is replaced, not disposed; ValidateNotObjectInitialized can
		/// check for one beforehand in DEBUG builds.
		/// </summary>
		public static void InitializeObject(this IUISiteManager objManager, IUIObject objUIObject)
		{
			IUISite objSite = objManager.CreateUISiteInstance(objUIObject);

			objUIObject.Site = objSite;
		}

		/// <summary>
		/// Initializes the items in index order and returns the same list so calls can be chained.
		/// </summary>
		public static IList<T> InitializeObjects<T>(this IUISiteManager objManager, IList<T> objUIObjects)
			where T : IUIObject
		{
			for (int intLoop = 0; intLoop < objUIObjects.Count; intLoop++)
			{
				IUIObject objUIObject = objUIObjects[intLoop];

				objManager.InitializeObject(objUIObject);
			}

			return objUIObjects;
		}

		/// <summary>
		/// Depends only on the object's Site, not on which manager created it.
		/// </summary>
		public static bool IsObjectInitialized(this IUISiteManager objManager, IUIObject objUIObject)
		{
			if (objUIObject.Site != null)
			{
				return true;
			}

			return false;
		}

		[Conditional("DEBUG")]
		public static void ValidateObjectInitialized(this IUISiteManager objManager, IUIObject objUIObject)
		{
			if (!objManager.IsObjectInitialized(objUIObject))
			{
				throw new ApplicationException("The object has NOT been initialized!");
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateNotObjectInitialized(this IUISiteManager objManager, IUIObject objUIObject)
		{
			if (objManager.IsObjectInitialized(objUIObject))
			{
				throw new ApplicationException("The object has ALREADY been initialized!");
			}
		}

		/// <summary>
		/// Clears the object's Site before disposing the old site, so the object no longer points
		/// at it during disposal. An object without a site is left unchanged.
		/// </summary>
		public static void DestroyObject(this IUISiteManager objManager, IUIObject objUIObject)
		{
			IUISite objSite = objUIObject.Site;

			if (objSite != null)
			{
				objUIObject.Site = null;

				objSite.Dispose();
				objSite = null;
			}
		}

		/// <summary>
		/// Returns false instead of failing when the provider has no site manager.
		/// </summary>
		public static bool TryGetUISiteManager(this IServiceProvider objServiceProvider, out IUISiteManager objOutManager)
		{
			return ServiceProviderUtility.TryGetService<IUISiteManager>(objServiceProvider, out objOutManager);
		}

		public static IUISiteManager GetUISiteManager(this IServiceProvider objServiceProvider)
		{
			return ServiceProviderUtility.GetRequiredService<IUISiteManager>(objServiceProvider);
		}
	}
}
