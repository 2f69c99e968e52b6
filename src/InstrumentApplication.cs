/*
 * Plugs the instrument panel into the pane framework: it reports the application unavailable while
 * the node is offline, and otherwise builds a pane for each request, choosing bar graph mode from
 * the sub type and linking a new controller to that pane in both directions.
 */
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Applications.Common;
using System.Windows.Forms;
using Torrimex.Navsuite.Data.GlobalData;
using System.Xml.Serialization;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.PanelInstruments;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.Applications.Instrument
{
	/// <summary>
	/// Summary description for 
	/// InstrumentApplication.
	/// </summary>
	public sealed class InstrumentApplication : ApplicationBase
	{
		
		public InstrumentApplication()
		{
			
		}

		public override AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs paneArgs)
		{
			// The application is unavailable while the node is not online
			if (!NodeStatusRegister.Instance.Online)
			{
				return AppUnavailableReason.NotOnline;
			}
			return AppUnavailableReason.None;
		}

		protected override PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs)
		{
			bool bargraphMode = false;
			// Only the exact sub type "Bar" turns on bar graph mode; any other value, null
			// included, leaves it off.
			if (paneArgs.ApplicationSubType == "Bar")
			{
				bargraphMode = true;
			}

			InstrumentPaneForm paneChild = new InstrumentPaneForm(bargraphMode);
			InstrumentController controller = new InstrumentController(paneChild, this);
			// The controller's constructor needs the pane, so the pane's back reference can only
			// be set afterwards.
			paneChild.Controller = controller;
			return paneChild;
		}

		public override void Initialise()
		{
		}
	}
}
