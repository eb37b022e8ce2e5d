using System;
using System.IO;
using System.Xml.Serialization;

namespace Server
{
    /// <summary>
    /// Server's settings, kept in one XML file (settings.xml beside the program, or the path in
    /// the environment variable ROBOT_SERVER_SETTINGS). Defaults point every address at this
    /// machine.
    /// </summary>
    public class ServerSettings
    {
        public string com_port = "Auto";
        public int baud_rate = 115200;
        public string database_connection_string = "Host=localhost;Username=postgres;Password=postgres;Database=robot_service";
        public string remote_service_address = "http://localhost:5080/";
        public string dealer_logo_image_path = string.Empty;
        public bool time_format_twelve_hours;

        public static string File_path =>
            Environment.GetEnvironmentVariable("ROBOT_SERVER_SETTINGS")
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml");

        public static ServerSettings Load()
        {
            if (!File.Exists(File_path))
                return new ServerSettings();
            using (FileStream stream = File.OpenRead(File_path))
                return (ServerSettings)new XmlSerializer(typeof(ServerSettings)).Deserialize(stream);
        }

        public void Save()
        {
            using (FileStream stream = File.Create(File_path))
                new XmlSerializer(typeof(ServerSettings)).Serialize(stream, this);
        }
    }
}
