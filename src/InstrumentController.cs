using System;
using System.Collections;

using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.PanelInstruments;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Common;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.Applications.Instrument
{
	/// <summary>
	/// Summary description for InstrumentController.
	/// </summary>
	public sealed class InstrumentController : ControllerBase
	{
		private InstrumentPaneForm	_paneLocal;
		private InstrumentApplication	_appLocal;
		private DialGaugeRangeSelecter _rangeSelecter;

		public InstrumentController(InstrumentPaneForm pane, InstrumentApplication app)
		{
			// _pane is the base class field; _paneLocal holds the same object with its
			// InstrumentPaneForm type, for pane-specific members.
			_pane		= pane;
			_paneLocal	= pane;
			_appLocal	= app;

			// Range 1 is the default until a range menu chooses another.
			_rangeSelecter = DialGaugeRangeSelecter.Range1;
		}

		#region Implement Abstract Methods

		public override void SetUpApplicationMenu(MenuController menuController)
		{
			// Build Application Menu
			_paneLocal.ApplicationMenu = menuController.GetMenu(ApplicationMenu.InstrumentPanelPanel, GetApplicationMenuDelegates());
			// The menu is assigned before this call.
			_paneLocal.DrawDashboard(null);

			_pane.ApplicationMenu.Available = _pane.Available;
			// Menu panel changes are forwarded to the pane.
			_paneLocal.ApplicationMenu.CurrentPanelChanged += new EventHandler(_paneLocal.OnMenuPanelChanged);
		}


		public override void SetUpDialogs(MenuController menuController)
		{
			_paneLocal._LoadPanelDialog = new NavScrollingGridDialog("LoadPanel");
			_paneLocal._LoadPanelDialog.DialogMenu = menuController.GetMenu(ApplicationDialogMenu.InstrumentPanelLoadPanel, _paneLocal.GetLoadPanelDelegates(), _paneLocal._LoadPanelDialog.Key);
			_paneLocal._LoadPanelDialog.GridInitialise(1, 45, new float[] { 1.0f });
				_paneLocal._LoadPanelDialog.DialogTitle = LT.Get("Select Instrument Panel");
			// Fills the grid after it is initialised and before the dialog is registered.
			_paneLocal.DisplayPanels();
			_paneLocal.RegisterDialog(_paneLocal._LoadPanelDialog);

			_paneLocal._SelectDataChannelDialog = new NavTreeDialog("DataChannel");
			_paneLocal._SelectDataChannelDialog.DialogMenu = menuController.GetMenu(ApplicationDialogMenu.InstrumentPanelSelectDataChannel, _paneLocal.GetSelectChannelDelegates(), _paneLocal._SelectDataChannelDialog.Key);
			_paneLocal._SelectDataChannelDialog.TreeNodeSelected+=new NodeClicked(_paneLocal.DisplayChannelTreeRowSelected);
			// The show-active button starts at its first child, labelled On.
			_paneLocal._SelectDataChannelDialog.DialogMenu.GetButton("MainPanel", "btnShowActive").AdditionalButtonText =  LT.Get("On");
			_paneLocal._SelectDataChannelDialog.DialogMenu.GetButton("MainPanel", "btnShowActive").CurrentSelectedChildIndex =  0;
			_paneLocal._SelectDataChannelDialog.DialogTitle = LT.Get("Select Data Channel");
			_paneLocal._SelectDataChannelDialog.TreeLabelText =  LT.Get("Channels");
			_paneLocal.RegisterDialog(_paneLocal._SelectDataChannelDialog);

			_paneLocal._NamePanelDialog = new NavNameInputDialog("NamePanel");
			_paneLocal._NamePanelDialog.DialogMenu = menuController.GetMenu(ApplicationDialogMenu.InstrumentPanelNamePanel, _paneLocal.GetNamePanelDelegates(), _paneLocal._NamePanelDialog.Key);
			_paneLocal._NamePanelDialog.TextBoxContentChanged += new NavTextboxContentChangedEventHandler(_paneLocal.NamePanelDialogContentChanged);
			_paneLocal._NamePanelDialog.DialogTitle = LT.Get("Name New Panel");
			_paneLocal.RegisterDialog(_paneLocal._NamePanelDialog);
		}
		#endregion

		#region Application Menu Delegates

		/// <summary>
		/// Handlers are matched to menu items by position, so entries must never be removed or
		/// reordered. Unused items keep an ObsoleteOperation placeholder to hold their index.
		/// </summary>
		private ArrayList GetApplicationMenuDelegates()
		{
			// Create the ArrayList and then add the delegates that we want to handle for the actual action selected.

			// The eventHandler that is associated with the application menus child objects need to handle the sender and eat it. If a class eat the sender, this means that the methods accessing the UI components of the widget composed of
			// many elements cannot access the UI component as the handles to the UI widget do not exist;

			MultiChangedEventHandler[] deleg =  new MultiChangedEventHandler[]
			{
				new MultiChangedEventHandler(DoSelectPanel),							//btnLoadPanel_SelectedNodeChanged			- Select Panel
				new MultiChangedEventHandler(ObsoleteOperation),						//btnSelectArea_SelectedNodeChanged			- Draw Button Area			-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnMoveSelected_SelectedNodeChanged		- Move Selected Button		-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnSizeSelected_SelectedNodeChanged		- Size Selected Button		-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnDeleteObjects_SelectedNodeChanged		- Delete Selected Button	-Not Used
				new MultiChangedEventHandler(DoDeleteInstrument),						//btnDeleteObjects_SelectedNodeChanged		- Delete Selected Button	
				new MultiChangedEventHandler(ObsoleteOperation),						//btnDeleteAll_SelectedNodeChanged			- Delete All Button			-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnSelectModeGroup_SelectedNodeChanged	- Select Mode Group			-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnActionModeGroup_SelectedNodeChanged	- Action Mode Group			-Not Used
				new MultiChangedEventHandler(ObsoleteOperation),						//btnMoveModeGroup_SelectedNodeChanged		- Move Mode Group			-Not Used
				new MultiChangedEventHandler(DoAddNewPanel),							//btnAddNewPanel_SelectedNodeChanged		- Add New Panel
				new MultiChangedEventHandler(DoRenamePanel),							//btnRenamePanel_SelectedNodeChanged		- Rename Panel		
				new MultiChangedEventHandler(DoDeletePanel),							//btnDeletePanel_SelectedNodeChanged		- Delete Panel
				new MultiChangedEventHandler(ObsoleteOperation),						//Unknown/Not Used							- Not Used
				new MultiChangedEventHandler(DoDashboardNext),							//btnDashBoardNext_SelectedNodeChanged	    - DashBoardNext.Click	
				new MultiChangedEventHandler(DoDashboardCancel),					    //btnDashBoardCancel_SelectedNodeChanged	- DashBoardCancel.Click
				new MultiChangedEventHandler(DoConfigGauge),							//btnConfigGauge_SelectedNodeChanged		- Instrument Pane has been selected
				new MultiChangedEventHandler(DoConfigGaugeSelectDataChannel),			//btnSelectDataChannel_SelectedNodeChanged	- Select Data Channel
				new MultiChangedEventHandler(DoConfigGaugeSetGaugeType),				//btnSetGaugeType_SelectedNodeChanged		- Set Gauge Type
				new MultiChangedEventHandler(DoConfigGaugeConfigAnalogGauge),			//btnConfigAnalogGauge_SelectedNodeChanged	- Configure Analog Dial Gauge				
				new MultiChangedEventHandler(DoNameNewPanel),							//btnSetNamePanel_SelectedNodeChanged		- Name *** New *** Instrument Panel
				new MultiChangedEventHandler(DoConfigGaugeSaveChanges),					//btnSaveChanges_SelectedNodeChanged		- Save Changes						
				new MultiChangedEventHandler(DoConfigGaugeCancel),						//btnCancel_SelectedNodeChanged				- Cancel				
				new MultiChangedEventHandler(DoConfigDialGaugeScale),					//btnDialGaugeSetScale_SelectedNodeChanged	- Dial Gauge Set Scale Menu
				new MultiChangedEventHandler(DoConfigDialGaugeRange1),					//btnDialGaugeSetRange1_SelectedNodeChanged	- Dial Gauge Set Range 1 Menu
				new MultiChangedEventHandler(DoConfigDialGaugeRange2),					//btnDialGaugeSetRange2_SelectedNodeChanged	- Dial Gauge Set Range 2 Menu
				new MultiChangedEventHandler(DoConfigDialGaugeRange3),					//btnDialGaugeSetRange3_SelectedNodeChanged	- Dial Gauge Set Range 3 Menu
				new MultiChangedEventHandler(DoConfigDialGaugeReturn),					//btnDialGaugeReturn_SelectedNodeChanged	- Dial Gauge navigate back to main panel
				new MultiChangedEventHandler(DoConfigDialGaugeScaleMinimum),			//btnPrimaryMinimum_SelectedNodeChanged		- Dial Gauge Set Scale Minimum
				new MultiChangedEventHandler(DoConfigDialGaugeScaleMaximum),			//btnPrimaryMaximum_SelectedNodeChanged		- Dial Gauge Set Scale Maximum
				new MultiChangedEventHandler(DoConfigDialGaugeScaleStep),				//btnPrimaryStep_SelectedNodeChanged		- Dial Gauge Set Scale Step
				new MultiChangedEventHandler(DoConfigDialGaugeScaleReturn),				//btnDialGaugeScaleReturn_SelectedNodeChanged rem: leave this in place because we dont' want to break the index count.
				new MultiChangedEventHandler(DoConfigDialGaugeRangeOnOff),				//btnRangeActive_SelectedNodeChanged		- Dial Gauge Set Range On/Off
				new MultiChangedEventHandler(DoConfigDialGaugeRangeMinimum),			//btnRangeMinimum_SelectedNodeChanged		- Dial Gauge Set Range Minimum
				new MultiChangedEventHandler(DoConfigDialGaugeRangeMaximum),			//btnRangeMaximum_SelectedNodeChanged		- Dial Gauge Set Range Maximum
				new MultiChangedEventHandler(DoConfigDialGaugeRangeColor),				//btnRangeColor_SelectedNodeChanged			- Dial Gauge Set Range Color
				new MultiChangedEventHandler(DoConfigDialGaugeRangeReturn),				//btnDialGaugeRangeReturn_SelectedNodeChanged  - Dial Gauge Set Range return	
			};

            // GetMenu takes the handlers as an ArrayList.
            ArrayList delegates = new ArrayList();
			delegates.AddRange (deleg);
			return delegates;
		}

		#endregion

		#region
		private void DoSelectPanel(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoSelectPanel();
		}
		#endregion

		#region

		private void DoConfigGauge(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigGauge();
		}

		#endregion

		#region 
		private void DoAddNewPanel(object sender, MultiChangedEventArgs e)
		{
			// Adding a panel begins with choosing its dashboard.
			_paneLocal.DoSelectDashboard();
		}
		#endregion

		#region
		private void DoRenamePanel(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoRenamePanel();	
		}
		#endregion

		#region
		private void DoDeletePanel(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoDeletePanel();
		}
		#endregion

		#region
		private void DoNameNewPanel(object sender, MultiChangedEventArgs e)
		{
			// Naming a new panel goes through the same path as renaming one.
			_paneLocal.DoRenamePanel();
		}
		#endregion

		#region
		private void DoDashboardNext(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoSelectDashboardNext();
		}
		#endregion

		#region
		private void DoDashboardCancel(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoSelectDashboardCancel();
		}
		#endregion

		#region
		private void DoConfigGaugeSelectDataChannel(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigGaugeSelectDataChannel();
		}

		private void DoConfigGaugeSetGaugeType(object sender, MultiChangedEventArgs e)
		{
			((MultiButton)sender).AdditionalButtonText = e.EventTemplate.Text;
			// DomainData must be a member name of UserSelectableGaugeTypes; otherwise Enum.Parse
			// throws ArgumentException.
			UserSelectableGaugeTypes type = (UserSelectableGaugeTypes)Enum.Parse(typeof(UserSelectableGaugeTypes), e.EventTemplate.DomainData);
			_paneLocal.DoConfigGaugeSetGaugeType(type);
		}

		private void DoConfigGaugeConfigAnalogGauge(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGauge");
		}

		private void DoDeleteInstrument(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigGaugeDeleteGauge();
		}

		private void DoConfigGaugeSaveChanges(object sender, MultiChangedEventArgs e)
		{
			// Changes are saved before the menu returns to the main panel.
			_paneLocal.DoConfigGaugeSaveChanges();
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
		}

		private void DoConfigGaugeCancel(object sender, MultiChangedEventArgs e)
		{
			// The menu returns to the main panel before the pane discards the changes.
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
			_paneLocal.DoConfigGaugeCancel();
		}
		#endregion
		#region

		private void DoConfigDialGaugeScale(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGaugeScale");
			_paneLocal.DoConfigDialGaugeScale();
		}

		private void DoConfigDialGaugeRange1(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGaugeRange");
			// The chosen range is remembered, so the on/off, minimum, maximum and colour handlers
			// act on it.
			_rangeSelecter = DialGaugeRangeSelecter.Range1;
			_paneLocal.DoConfigDialGaugeRangeMenu(_rangeSelecter);
		}

		private void DoConfigDialGaugeRange2(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGaugeRange");
			_rangeSelecter = DialGaugeRangeSelecter.Range2;
			_paneLocal.DoConfigDialGaugeRangeMenu(_rangeSelecter);
		}

		private void DoConfigDialGaugeRange3(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGaugeRange");
			_rangeSelecter = DialGaugeRangeSelecter.Range3;
			_paneLocal.DoConfigDialGaugeRangeMenu(_rangeSelecter);
		}
		
		private void DoConfigDialGaugeReturn(object sender, MultiChangedEventArgs e)
		{
			// Returns to ConfigGauge, while the scale and range menus return to ConfigDialGauge.
			_pane.ApplicationMenu.SetCurrentPanel("ConfigGauge");
		}

		private void DoConfigDialGaugeScaleMinimum(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigDialGaugeScaleMinimum();
		}

		private void DoConfigDialGaugeScaleMaximum(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigDialGaugeScaleMaximum();
		}

		private void DoConfigDialGaugeScaleStep(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigDialGaugeScaleStep();
		}

		private void DoConfigDialGaugeScaleReturn(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGauge");
		}

		private void DoConfigDialGaugeRangeOnOff(object sender, MultiChangedEventArgs e)
		{
			// Only the exact value "On" enables the range; anything else disables it.
			bool state = (e.EventTemplate.DomainData == "On");
			_paneLocal.DoConfigDialGaugeRangeOnOff(_rangeSelecter, state);
		}

		private void DoConfigDialGaugeRangeMinimum(object sender, MultiChangedEventArgs e)
		{
			// Applies to the range last chosen in DoConfigDialGaugeRange1, 2 or 3.
			_paneLocal.DoConfigDialGaugeRangeMinimum(_rangeSelecter);
		}

		private void DoConfigDialGaugeRangeMaximum(object sender, MultiChangedEventArgs e)
		{
			_paneLocal.DoConfigDialGaugeRangeMaximum(_rangeSelecter);
		}

		private void DoConfigDialGaugeRangeColor(object sender, MultiChangedEventArgs e)
		{
			// DomainData is passed through unchanged as the colour.
			_paneLocal.DoConfigDialGaugeRangeColor(_rangeSelecter, e.EventTemplate.DomainData);
		}

		private void DoConfigDialGaugeRangeReturn(object sender, MultiChangedEventArgs e)
		{
			_pane.ApplicationMenu.SetCurrentPanel("ConfigDialGauge");
		}

		#endregion

		#region Do Nothing Method - Used to eat events

		private void ObsoleteOperation(object sender, MultiChangedEventArgs e)
		{
			;//Event Handler must always be in Delegate list in ApplicationMenus. When not used, delegate is an empty method.
		}

		#endregion

	}
}
