/*
 * Applies UI state changes to the DeviceSetup and MainWindow forms for downloading recordings and
 * for setting up the recordings tab. Each download-related method runs its work through
 * DeviceSetup.Dispatcher.Invoke, so it can be called from a non-UI thread. The caller then waits
 * until the UI update has finished. DownloadRecordings(true) locks navigation and turns one
 * download button into Cancel, and DownloadRecordings(false) undoes this. The progress-bar methods
 * update the bar in between. RecordingModeShow rebuilds the recordings tab from the current
 * device's recording mode.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

namespace WintoolNET209.Windows
{
    class GUIHandler
    {
        /// <summary>
        /// Must be set before any method runs, because every method dereferences it and uses its
        /// Dispatcher to reach the UI thread.
        /// </summary>
        public DeviceSetup DeviceSetup { get; set; }       // Reference to DeviceSetup form
        /// <summary>
        /// WantToStart true puts the forms into the downloading state and false restores them.
        /// EnergyCountersDownload picks which download button stays enabled as the Cancel button.
        /// </summary>
        internal void DownloadRecordings(bool WantToStart, bool EnergyCountersDownload)
        {
            // Invoke is synchronous, so a worker thread calling this blocks until the UI has been
            // updated.
            DeviceSetup.Dispatcher.Invoke((Action)(() =>
            {
                if (WantToStart == true)
                {
                    DeviceSetup.progressBarRecordsDownload.Visibility = Visibility.Visible;
                    DeviceSetup.progressBarRecordsDownload.Value = 0;
                    DeviceSetup.gridSetupRecordings.IsEnabled = false;
                    // Tree, connection, measure and upgrade tabs and the top toolbar are locked so
                    // the user cannot navigate away during the download. tabItemGen is explicitly
                    // left enabled.
                    MainWindow.treeView1.IsEnabled = false;
                    MainWindow.tabItemConnection.IsEnabled = false;
                    MainWindow.tabItemMeasure.IsEnabled = false;
                    MainWindow.tabItemUpgrade.IsEnabled = false;
                    MainWindow.tabItemGen.IsEnabled = true;

                    // Every setup tab is disabled first and then the recordings tab is re-enabled.
                    // Reversing these steps would leave the recordings tab disabled too.
                    foreach (TabItem tabitem in DeviceSetup.tabControlSetup.Items)
                    {
                        tabitem.IsEnabled = false;  
                    }
                    DeviceSetup.tabSetupRecordings.IsEnabled = true;
                    MainWindow.topToolBar.IsEnabled = false;
                    DeviceSetup.txtBoxSetupRecordingsNumberOfRecords.IsEnabled = false;
                    DeviceSetup.txtBoxSetupRecordingsNumberOfRecordsEC.IsEnabled = false;

                    DeviceSetup.txtBoxSetupRecordingsLastRecord.IsEnabled = false;
                    DeviceSetup.txtBoxSetupRecordingsLastRecordEC.IsEnabled = false;

                    DeviceSetup.txtBoxSetupRecordingsOldestRecord.IsEnabled = false;
                    DeviceSetup.txtBoxSetupRecordingsOldestRecordEC.IsEnabled = false;

                    DeviceSetup.btnRecErase.IsEnabled = false;
                    DeviceSetup.btnRecEraseEC.IsEnabled = false;
                    DeviceSetup.btnRecEraseAll.IsEnabled = false;
                    // Only the button that started the download stays enabled, relabelled Cancel,
                    // and the other two are disabled. Its Content becomes a fixed string copied
                    // from the resource, so the stop branch restores the caption with
                    // SetResourceReference.
                    if (EnergyCountersDownload == true)
                    {
                        DeviceSetup.btnRecDownloadEC.IsEnabled = true;
                        DeviceSetup.btnRecDownloadEC.Content = DeviceSetup.FindResource("buttonCancel").ToString();
                        DeviceSetup.btnRecDownload.IsEnabled = DeviceSetup.btnRecDownloadAll.IsEnabled = false;
                    }
                    else
                    {
                        DeviceSetup.btnRecDownload.IsEnabled = true;
                        DeviceSetup.btnRecDownload.Content = DeviceSetup.FindResource("buttonCancel").ToString();
                        DeviceSetup.btnRecDownloadEC.IsEnabled = DeviceSetup.btnRecDownloadAll.IsEnabled = false;
                    }
                    // The flag is set true here and cleared only at the end of the stop branch.
                    DeviceSetup.RecordsDownloading = true;
                    DeviceSetup.lblRecordingDownloadStatus.Content = "";
                    DeviceSetup.lblRecordingDownloadStatus.Visibility = Visibility.Visible;
                }
                else
                {
                    // The progress bar is hidden and reset to zero, while the status label is
                    // emptied but left visible.
                    DeviceSetup.progressBarRecordsDownload.Visibility = Visibility.Hidden;
                    DeviceSetup.progressBarRecordsDownload.Value = 0;
                    DeviceSetup.lblRecordingDownloadStatus.Content = "";
                    DeviceSetup.lblRecordingDownloadStatus.Visibility = Visibility.Visible;
                    DeviceSetup.gridSetupRecordings.IsEnabled = true;
                    MainWindow.treeView1.IsEnabled = true;
                    MainWindow.tabItemConnection.IsEnabled = true;
                    MainWindow.tabItemMeasure.IsEnabled = true;
                    // The upgrade tab is re-enabled only when the device reports an upgrade.
                    // Otherwise it keeps its current state.
                    if (DeviceSetup.CurrentDevice.UpgradeAvailable == true) MainWindow.tabItemUpgrade.IsEnabled = true;
                    
                    foreach (TabItem tabitem in DeviceSetup.tabControlSetup.Items)
                    {
                        tabitem.IsEnabled = true;
                    }
                    MainWindow.topToolBar.IsEnabled = true;
                    DeviceSetup.txtBoxSetupRecordingsNumberOfRecords.IsEnabled = true;
                    DeviceSetup.txtBoxSetupRecordingsNumberOfRecordsEC.IsEnabled = true;

                    DeviceSetup.txtBoxSetupRecordingsLastRecord.IsEnabled = true;
                    DeviceSetup.txtBoxSetupRecordingsLastRecordEC.IsEnabled = true;

                    DeviceSetup.txtBoxSetupRecordingsOldestRecord.IsEnabled = true;
                    DeviceSetup.txtBoxSetupRecordingsOldestRecordEC.IsEnabled = true;

                    // Erase is re-enabled only for an administrator and when the record count text
                    // parses to more than zero. For example, "0" leaves it disabled. int.Parse
                    // throws on text that is not an integer, such as an empty box.
                    if ((MainWindow.isAdministrator == true) && ((int.Parse(DeviceSetup.txtBoxSetupRecordingsNumberOfRecords.Text) > 0)))
                    {
                        DeviceSetup.btnRecErase.IsEnabled = true;
                    }
                    if ((MainWindow.isAdministrator == true) && (int.Parse(DeviceSetup.txtBoxSetupRecordingsNumberOfRecordsEC.Text) > 0))
                    {
                        DeviceSetup.btnRecEraseEC.IsEnabled = true;
                    }
                    // Erase All is enabled only when both single erase buttons ended up enabled
                    // above.
                    if (DeviceSetup.btnRecErase.IsEnabled && DeviceSetup.btnRecEraseEC.IsEnabled)
                    {
                        DeviceSetup.btnRecEraseAll.IsEnabled = true;
                    }
                    // The captions go back to dynamic resource references, replacing the fixed
                    // Cancel string set when the download started.
                    DeviceSetup.btnRecDownload.SetResourceReference(ContentControl.ContentProperty, "buttonDownload");
                    DeviceSetup.btnRecDownloadEC.SetResourceReference(ContentControl.ContentProperty, "buttonDownload");
                    DeviceSetup.btnRecDownloadAll.SetResourceReference(ContentControl.ContentProperty, "buttonDownloadAll");
                    // All three download buttons are enabled again, whichever one was acting as
                    // Cancel.
                    DeviceSetup.btnRecDownload.IsEnabled = DeviceSetup.btnRecDownloadEC.IsEnabled = DeviceSetup.btnRecDownloadAll.IsEnabled = true;

                    DeviceSetup.RecordsDownloading = false;
                }
            }));
        }
        /// <summary>
        /// Must be set before DownloadRecordings is called, because both branches change its tree,
        /// tabs and toolbar.
        /// </summary>
        public MainWindow MainWindow { get; set; }    // Reference to MainWindow form

        /// <summary>
        /// Sets the bar's range and position in one UI-thread call. For example, (0, 0, 250)
        /// followed by 250 calls to ProgressBarRecordsIncrement moves the bar from empty to full.
        /// </summary>
        internal void ProgressBarRecordsUpdate(int value, int minimum, int maximum)
        {
            DeviceSetup.Dispatcher.Invoke((Action)(() =>
            {
                DeviceSetup.progressBarRecordsDownload.Minimum = minimum;
                DeviceSetup.progressBarRecordsDownload.Value = value;
                DeviceSetup.progressBarRecordsDownload.Maximum = maximum;
            }));
        }
        /// <summary>
        /// Adds one step per call, synchronously on the UI thread.
        /// </summary>
        internal void ProgressBarRecordsIncrement()
        {
            DeviceSetup.Dispatcher.Invoke((Action)(() =>
            {
                DeviceSetup.progressBarRecordsDownload.Value += 1;
            }));
        }
        /// <summary>
        /// Reconfigures the recordings tab from CurrentDevice.options.recordingMode. None hides the
        /// tab. Basic, Extended and RTmAM_EC each rebuild the rate combo box with a leading stopped
        /// item and then choose which panels and group headers to show.
        /// </summary>
        internal void RecordingModeShow()
        {
            string Second;
            int i;
            // A new stopped item is created on each call, because the combo box items are cleared
            // and refilled every time.
            ComboBoxItem itemStop = new ComboBoxItem();

            switch (DeviceSetup.CurrentDevice.options.recordingMode)
            {
                case Classes.Options.RecordingMode.None:
                    DeviceSetup.tabSetupRecordings.Visibility = Visibility.Collapsed;
                    break;
                case Classes.Options.RecordingMode.Basic:
                    DeviceSetup.tabSetupRecordings.Visibility = Visibility.Visible;
                    DeviceSetup.lblRecordingPowers.Visibility = Visibility.Hidden;
                    DeviceSetup.cbRecordingPowerSelect.Visibility = Visibility.Hidden;
                    // The list is cleared before refilling so that repeated calls do not duplicate
                    // the rate entries.
                    DeviceSetup.cbSetupRecordingsRate.Items.Clear();
                    itemStop.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemStopped");
                    itemStop.Tag = 0;                    
                    DeviceSetup.cbSetupRecordingsRate.Items.Add(itemStop);
                    // The format template has a {0} placeholder, which ComboBoxAddItem receives
                    // along with each rate value of 1 to 60 minutes.
                    Second = "{0} min";
                    DeviceSetup.ComboBoxAddItem(1, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(5, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(10, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(15, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(30, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(45, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(60, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.stackPanelRecordingsParameters.Visibility = Visibility.Hidden;
                    DeviceSetup.stackPanelRTmAM_ECParameters.Visibility = Visibility.Collapsed;
                    DeviceSetup.stackPanelRTmAM_ECParameters2.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbSetupRecordingsEC.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbRecordingsEC.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbRecordingsAll.Visibility = Visibility.Collapsed;
                    // Basic uses the plain group headers, while Extended and RTmAM_EC switch to
                    // the _mAM resource keys.
                    DeviceSetup.gbSetupRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxSetup");
                    DeviceSetup.gbRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxRecords");
                    break;
                case Classes.Options.RecordingMode.Extended:
                    DeviceSetup.tabSetupRecordings.Visibility = Visibility.Visible;
                    DeviceSetup.lblRecordingPowers.Visibility = Visibility.Visible;
                    DeviceSetup.cbRecordingPowerSelect.Visibility = Visibility.Visible;
                    DeviceSetup.cbSetupRecordingsRate.Items.Clear();
                    itemStop.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemStopped");
                    itemStop.Tag = 0;
                    DeviceSetup.cbSetupRecordingsRate.Items.Add(itemStop);
                    Second = "{0} min";
                    DeviceSetup.ComboBoxAddItem(1, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(5, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(10, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(15, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(30, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(45, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.ComboBoxAddItem(60, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    DeviceSetup.stackPanelRecordingsParameters.Visibility = Visibility.Visible;
                    // Eight parameter rows are checked, so LabelRecordings and
                    // stackPanelRecordings need at least eight entries at matching indexes. A row
                    // is shown only when ParamAvailable accepts its label text for the current
                    // device. Otherwise it is collapsed.
                    for (i = 0; i < 8; i++) 
                    {
                        if (Classes.MeasurementParameter.ParamAvailable(DeviceSetup.LabelRecordings[i].Content.ToString(), DeviceSetup.CurrentDevice))
                        {
                            DeviceSetup.stackPanelRecordings[i].Visibility = Visibility.Visible;
                        }
                        else
                        {
                            DeviceSetup.stackPanelRecordings[i].Visibility = Visibility.Collapsed;
                        }
                    }
                    DeviceSetup.stackPanelRTmAM_ECParameters.Visibility = Visibility.Collapsed;
                    DeviceSetup.stackPanelRTmAM_ECParameters2.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbSetupRecordingsEC.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbRecordingsEC.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbRecordingsAll.Visibility = Visibility.Collapsed;
                    DeviceSetup.gbSetupRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxSetup_mAM");
                    DeviceSetup.gbRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxRecords_mAM");
                    break;
                case Classes.Options.RecordingMode.RTmAM_EC:
                    DeviceSetup.tabSetupRecordings.Visibility = Visibility.Visible;
                    DeviceSetup.lblRecordingPowers.Visibility = Visibility.Hidden;
                    DeviceSetup.cbRecordingPowerSelect.Visibility = Visibility.Hidden;
                    DeviceSetup.cbSetupRecordingsRate.Items.Clear();
                    itemStop.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemStopped");
                    itemStop.Tag = 0;
                    DeviceSetup.cbSetupRecordingsRate.Items.Add(itemStop);
                    // The rates are in seconds, from 10 to 3600 in steps of 10, since i < 3601
                    // includes 3600. That gives 360 rate items plus the stopped item, 361 entries
                    // in all.
                    Second = "{0} sec";
                    for (i = 10; i < 3601; i += 10)
                    {
                        DeviceSetup.ComboBoxAddItem(i, Second, ref DeviceSetup.cbSetupRecordingsRate);
                    }
                    DeviceSetup.stackPanelRecordingsParameters.Visibility = Visibility.Hidden;
                    // All 24 RTmAM_EC panels are made visible. Basic and Extended do not touch
                    // them individually but collapse their containers instead.
                    for (i = 0; i < 24; i++) 
                    {
                        DeviceSetup.stackPanelRTmAM_EC[i].Visibility = Visibility.Visible;
                    }
                    DeviceSetup.stackPanelRTmAM_ECParameters.Visibility = Visibility.Visible;
                    DeviceSetup.stackPanelRTmAM_ECParameters2.Visibility = Visibility.Visible;
                    DeviceSetup.gbSetupRecordingsEC.Visibility = Visibility.Visible;
                    DeviceSetup.gbRecordingsEC.Visibility = Visibility.Visible;
                    DeviceSetup.gbRecordingsAll.Visibility = Visibility.Visible;
                    DeviceSetup.gbSetupRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxSetup_mAM");
                    DeviceSetup.gbRecordings_mAM.SetResourceReference(HeaderedContentControl.HeaderProperty, "groupBoxRecords_mAM");
                    break;
                // Any other mode value leaves the recordings tab exactly as it was.
                default:
                    break;
            }
        }
    }
}
