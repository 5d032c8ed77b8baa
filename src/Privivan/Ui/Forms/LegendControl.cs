/*
 * Shows legend entries as flow items. Visual styles are switched off and no theme element is used.
 * The item store is a LegendItemCollection, and Items returns it cast back from the base list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Privivan.Drawing;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
	public class LegendControl : FlowItemControl
	{
		protected sealed override bool SupportsVisualStyle
		{
			[DebuggerStepThrough()]
			get { return false; }
		}

		protected sealed override VisualStyleElement ThemeElement
		{
			[DebuggerStepThrough()]
			get { return null; }
		}

		public new LegendItemCollection Items
		{
			get { return (LegendItemCollection)base.Items; }
		}

		protected override IList CreateItemsInstance()
		{
			return new LegendItemCollection();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
	}
}
