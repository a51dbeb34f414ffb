using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ValsaTra.Utility
{
    public class SaveManager : m_Utility
    {
        public static string SavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValsaTra");
        private static readonly object m_Lock = new object();

        public override void Start()
        {
            Directory.CreateDirectory(SavePath);
        }

        public static void Save(object data, string name)
        {
            lock (m_Lock)
            {
                using (FileStream stream = File.Create(Path.Combine(SavePath, name)))
                {
                    new BinaryFormatter().Serialize(stream, data);
                }
            }
        }

        public static object Load(string name)
        {
            lock (m_Lock)
            {
                if (!DataExist(name))
                {
                    return null;
                }
                using (FileStream stream = File.OpenRead(Path.Combine(SavePath, name)))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
        }

        public static bool DataExist(string name)
        {
            return File.Exists(Path.Combine(SavePath, name));
        }
    }
}
