using System.Xml.Serialization;
using System.IO;
using Torrimex.Toolkit.Patterns.DAO;

namespace Torrimex.PanelInstruments
{
    [XmlRoot(Namespace = null, IsNullable = true, ElementName = "Dashboard")]
	public class Dashboard
	{
		public int ID;
		public string Name; // The text identifier for the dashboard.
		public string BackgroundImage; // The image used as the dashboard 'backdrop'.
		public string ThumbnailImage; // The small preview image of the dashboard.
        public SerializableDictionary<int, Cutout> Cutouts = new SerializableDictionary<int,Cutout>();
		
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor.
		/// </summary>
		public Dashboard()
		{
		}

        /// <summary>
        /// Nothing is caught here: a missing file or malformed XML throws to the caller.
        /// </summary>
        public static Dashboard LoadDashboard(string prFile)
        {
            System.IO.Stream objStream = null;
            Dashboard objLoadDashboard;

            try
            {
                // Create an instance of the XmlSerializer type, specifiying the object type to deserialize.
                XmlSerializer objSerializer = new XmlSerializer(typeof(Dashboard));
                // Create a stream of the configuration xml file.
                objStream = File.OpenRead(prFile);
                // Deserialze the xml file into an object.
                objLoadDashboard = (Dashboard)objSerializer.Deserialize(objStream);
            }
            finally
            {
                // objStream stays null if File.OpenRead throws, so only a stream that actually
                // opened is closed; the exception still reaches the caller.
                if (objStream != null)
                {
                    objStream.Close();
                }
            }

            return objLoadDashboard;
        }
	}
}
