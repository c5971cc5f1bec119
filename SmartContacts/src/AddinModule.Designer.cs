namespace SmartContacts
{

    partial class AddinModule
    {
        private System.ComponentModel.IContainer components = null;
        private AddinExpress.MSO.ADXCommandBarButton AppCommandBarButton;
        private AddinExpress.OL.ADXOlFormsCollectionItem ExplorerCollectionItem;
        private AddinExpress.OL.ADXOlFormsCollectionItem InspectorCollectionItem;
        private AddinExpress.MSO.ADXRibbonButton ShowHideRibbonButton;
        private AddinExpress.MSO.ADXOlExplorerCommandBar adxOlExplorerCommandBar;
        private AddinExpress.OL.ADXOlFormsManager adxOlFormsManager;
        private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookEvents;
        private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        private AddinExpress.MSO.ADXRibbonTab adxRibbonTab;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;

        // NOTE: The following procedure is required by Add-in Express
        // It can be modified using the Add-in Express Add-in Designer only

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxOlFormsManager = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.ExplorerCollectionItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.InspectorCollectionItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.adxOlExplorerCommandBar = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
            this.AppCommandBarButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.adxRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ShowHideRibbonButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList32 = new System.Windows.Forms.ImageList(this.components);
            // 
            // adxOlFormsManager
            // 
            this.adxOlFormsManager.Items.Add(this.ExplorerCollectionItem);
            this.adxOlFormsManager.Items.Add(this.InspectorCollectionItem);
            this.adxOlFormsManager.SetOwner(this);
            // 
            // ExplorerCollectionItem
            // 
            this.ExplorerCollectionItem.Cached = AddinExpress.OL.ADXOlCachingStrategy.NewInstanceForEachFolder;
            this.ExplorerCollectionItem.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.olMailItem;
            this.ExplorerCollectionItem.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.DockRight;
            this.ExplorerCollectionItem.FormClassName = "SmartContacts.MainForm";
            this.ExplorerCollectionItem.InspectorMode = AddinExpress.OL.ADXOlInspectorMode.Compose;
            this.ExplorerCollectionItem.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.None;
            this.ExplorerCollectionItem.UseOfficeThemeForBackground = true;
            // 
            // InspectorCollectionItem
            // 
            this.InspectorCollectionItem.AlwaysShowHeader = true;
            this.InspectorCollectionItem.FormClassName = "SmartContacts.MainForm";
            this.InspectorCollectionItem.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.olMail;
            this.InspectorCollectionItem.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.BottomSubpane;
            this.InspectorCollectionItem.InspectorMode = AddinExpress.OL.ADXOlInspectorMode.Compose;
            this.InspectorCollectionItem.IsHiddenStateAllowed = false;
            this.InspectorCollectionItem.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.None;
            this.InspectorCollectionItem.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.None;
            this.InspectorCollectionItem.UseOfficeThemeForBackground = true;
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "Metropolis";
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.ExplorerInlineResponseCloseEx += new AddinExpress.MSO.ADXOlExplorerInlineResponseCloseEx_EventHandler(this.adxOutlookEvents_ExplorerInlineResponseCloseEx);
            this.adxOutlookEvents.ExplorerInlineResponseEx += new AddinExpress.MSO.ADXOlExplorerInlineResponseEx_EventHandler(this.adxOutlookEvents_ExplorerInlineResponseEx);
            this.adxOutlookEvents.ItemSend += new AddinExpress.MSO.ADXOlItemSend_EventHandler(this.adxOutlookEvents_ItemSend);
            this.adxOutlookEvents.Quit += new System.EventHandler(this.adxOutlookEvents_Quit);
            this.adxOutlookEvents.SyncStart += new AddinExpress.MSO.ADXOlSyncObjectStart_EventHandler(this.adxOutlookEvents_SyncStart);
            // 
            // adxOlExplorerCommandBar
            // 
            this.adxOlExplorerCommandBar.CommandBarName = "IxneNex.com";
            this.adxOlExplorerCommandBar.CommandBarTag = "7c2aec6b-55fb-400f-892f-b24fffda2bb0";
            this.adxOlExplorerCommandBar.Controls.Add(this.AppCommandBarButton);
            this.adxOlExplorerCommandBar.Temporary = true;
            this.adxOlExplorerCommandBar.UpdateCounter = 13;
            // 
            // AppCommandBarButton
            // 
            this.AppCommandBarButton.Caption = "SmartContacts";
            this.AppCommandBarButton.ControlTag = "7f7c9783-9a9a-453d-ad4e-1824aa5eb551";
            this.AppCommandBarButton.Image = 0;
            this.AppCommandBarButton.ImageList = this.imageList16;
            this.AppCommandBarButton.ImageTransparentColor = System.Drawing.Color.Black;
            this.AppCommandBarButton.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonDown;
            this.AppCommandBarButton.Style = AddinExpress.MSO.ADXMsoButtonStyle.msoButtonIconAndCaption;
            this.AppCommandBarButton.Temporary = true;
            this.AppCommandBarButton.UpdateCounter = 12;
            this.AppCommandBarButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.AppCommandBarButton_Click);
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "SmartContacts-16.png");
            // 
            // adxRibbonTab
            // 
            this.adxRibbonTab.Caption = "IxneNex.com";
            this.adxRibbonTab.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab.Id = "IXNENEX.OUTLOOK.RIBBON.TAB";
            this.adxRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonTab.Shared = true;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Caption = "SmartContacts";
            this.adxRibbonGroup1.Controls.Add(this.ShowHideRibbonButton);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_31e744003e9a44f5a57b24f41fa447ca";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ShowHideRibbonButton
            // 
            this.ShowHideRibbonButton.Caption = "SmartContacts";
            this.ShowHideRibbonButton.Id = "adxRibbonButton_0a5d28243cc44bab98d5a021b5f479f9";
            this.ShowHideRibbonButton.Image = 0;
            this.ShowHideRibbonButton.ImageList = this.imageList32;
            this.ShowHideRibbonButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ShowHideRibbonButton.Pressed = true;
            this.ShowHideRibbonButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ShowHideRibbonButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.ShowHideRibbonButton.ToggleButton = true;
            this.ShowHideRibbonButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ShowHideRibbonButton_OnClick);
            // 
            // imageList32
            // 
            this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
            this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32.Images.SetKeyName(0, "SmartContacts-32.png");
            // 
            // AddinModule
            // 
            this.AddinName = "Smart Contacts for Microsoft Outlook";
            this.Namespace = "Ixnenex";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinBeginShutdown);
            this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);

        }
    }
}
