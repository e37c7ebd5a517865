// Stand-in for System.Management (WMI), as far as ConfigUtil's CreateShare and RemoveShare use its
// Win32_Share class; Mono's throws NotImplementedException. Referenced by the configuration tool in
// place of the framework's. A share named N of folder P is a symbolic link /<machine name>/N to P,
// which is where \\<machine name>\N\ resolves under MONO_IOMAP=all.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class Shares
    {
        public static readonly string Root = "/" + Environment.MachineName + "/";

        [DllImport("libc", SetLastError = true)]
        public static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        public static extern int unlink(string path);
    }

    public class SelectQuery
    {
        public SelectQuery(string className, string condition)
        {
            Match match = Regex.Match(condition ?? "", @"Name\s*=\s*'([^']*)'", RegexOptions.IgnoreCase);
            Name = match.Success ? match.Groups[1].Value : null;
        }

        internal string Name { get; private set; }
    }

    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string name]
        {
            get { return new PropertyData { Value = values[name] }; }
        }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public object this[string name]
        {
            get { return Values[name]; }
            set { Values[name] = value; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(Values); }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string name)
        {
            Values["Name"] = name;
        }

        public void Delete()
        {
            Shares.unlink(Shares.Root + Values["Name"]);
        }
    }

    public class ManagementClass
    {
        /// <summary>
        /// The path is ignored in this stub, unlike System.Management, where ManagementClass binds
        /// to the WMI class the path names.
        /// </summary>
        public ManagementClass(string path)
        {
        }

        /// <summary>
        /// The method name is ignored here and an empty object is returned; System.Management
        /// returns one laid out by that method's declared in-parameters.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject();
        }

        /// <summary>
        /// Create makes the share's link; ReturnValue is 0 on success, 22 for a name in use and 8
        /// for any other failure, as Win32_Share.Create answers.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            // The method name and options are ignored in this stub, so every call acts as Create;
            // in System.Management the name chooses which WMI method runs.
            var result = new ManagementBaseObject();
            string link = Shares.Root + inParameters["Name"];
            Directory.CreateDirectory(Shares.Root);
            if (File.Exists(link) || Directory.Exists(link))
            {
                result["ReturnValue"] = 22u;
            }
            else
            {
                result["ReturnValue"] = Shares.symlink((string)inParameters["Path"], link) == 0 ? 0u : 8u;
            }
            return result;
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly SelectQuery query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            var found = new List<ManagementObject>();
            if (Directory.Exists(Shares.Root))
            {
                foreach (string entry in Directory.GetFileSystemEntries(Shares.Root))
                {
                    string name = Path.GetFileName(entry);
                    if (query.Name == null || string.Equals(name, query.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        found.Add(new ManagementObject(name));
                    }
                }
            }
            return new ManagementObjectCollection(found);
        }
    }
}
