/*
 * Holds a module's or package's descriptive values: each constructor fills the private fields
 * once, and the read-only properties only return them, since no member of the class writes to a
 * field after construction.
 */
using System;

namespace NCStartScreen
{
    public class AppModuleInfo
    {
        public enum ModuleTypes { Module, Package };

        /// <summary>
        /// These defaults match the other constructor's optional-parameter defaults, so this gives
        /// the same result as calling it with ModuleTypes.Module and an empty name; strings start
        /// as empty rather than null.
        /// </summary>
        public AppModuleInfo()
        {
            type = ModuleTypes.Module;
            name = "";
            title = "";
            dirPath = "";
            userName = "";
            userCompany = "";
            version = "";
            status = -1;
            isStatic = false;
            isDisabled = false;
            isPermanent = false;
        }

        /// <summary>
        /// Only type and name are required. The path argument is stored as dirPath and read back
        /// through DirPath. No argument is checked, so a null name or path is kept as given.
        /// </summary>
        public AppModuleInfo(ModuleTypes type, string name, string title = "", string path = "", string userName = "", 
                string userCompany = "", string version = "", int status = -1, bool isStatic = false, bool isDisabled = false, 
                bool isPermanent = false)
        {
            this.type = type;
            this.name = name;
            this.title = title;
            this.dirPath = path;
            this.userName = userName;
            this.userCompany = userCompany;
            this.version = version;
            this.status = status;
            this.isStatic = isStatic;
            this.isDisabled = isDisabled;
            this.isPermanent = isPermanent;
        }

        public ModuleTypes Type
        {
            get
            {
                return type;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string DirPath
        {
            get
            {
                return dirPath;
            }
        }
        public string UserName
        {
            get
            {
                return userName;
            }
        }
        public string UserCompany
        {
            get
            {
                return userCompany;
            }
        }

        public string Version
        {
            get
            {
                return version;
            }
        }
        public int Status
        {
            get
            {
                return status;
            }
        }

        public bool IsStatic
        {
            get
            {
                return isStatic;
            }
        }

        public bool IsDisabled
        {
            get
            {
                return isDisabled;
            }
        }
        public bool IsPermanent
        {
            get
            {
                return isPermanent;
            }
        }


        /// <summary>
        /// Backing fields for the properties above, assigned only by the two constructors.
        /// </summary>
        ModuleTypes type;

        string name;
        string title;
        string dirPath;

        string userName;
        string userCompany;

        string version;
        /// <summary>
        /// Stays -1 unless a caller passes another value; the class itself gives no meaning to any
        /// status number.
        /// </summary>
        int status;

        bool isStatic;
        bool isDisabled;
        bool isPermanent;
    }
}
