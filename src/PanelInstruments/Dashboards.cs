/*
 * Loads every .xml file in one folder as a Dashboard, keyed by the dashboard's ID in a sorted
 * list.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Torrimex.PanelInstruments
{
    public class Dashboards
    {
        private SortedList<int, Dashboard> _dashboards;
        private string _folderSpec;

        public Dashboards(string prFolderSpec)
        {
            _folderSpec = prFolderSpec;
        }

        /// <summary>
        /// The list is null until LoadDashboards runs or a list is assigned here.
        /// </summary>
        public SortedList<int, Dashboard> CurrentDashboards
        {
            get { return _dashboards; }
            set { _dashboards = value; }
        }

        public void LoadDashboards()
        {
            // Each call replaces the previous list instead of merging into it.
            _dashboards = new SortedList<int, Dashboard>();
            string[] dashboardFiles = GetDashboardFiles();
            Dashboard dash;


            foreach (string file in dashboardFiles)
            {
                dash = Dashboard.LoadDashboard(file);
                // SortedList.Add throws ArgumentException when two files share an ID, which leaves
                // a partially filled list.
                _dashboards.Add(dash.ID, dash);
            }
        }

        private string[] GetDashboardFiles()
        {
            string[] files = new string[0];
            // A missing folder yields an empty list rather than an exception.
            if (Directory.Exists(_folderSpec))
            {
                files = Directory.GetFiles(_folderSpec, "*.xml");
            }
            return files;
        }
    }
}
