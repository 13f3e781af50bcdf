namespace CheckDbUpdate.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CheckDbUpdate.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BrowseFolder {
            get {
                return ResourceManager.GetString("BrowseFolder", resourceCulture);
            }
        }
        
        internal static string BrowseFolder_de {
            get {
                return ResourceManager.GetString("BrowseFolder_de", resourceCulture);
            }
        }
        
        internal static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        internal static string ButtonCancel_de {
            get {
                return ResourceManager.GetString("ButtonCancel_de", resourceCulture);
            }
        }
        
        internal static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }
        
        internal static string ButtonOK_de {
            get {
                return ResourceManager.GetString("ButtonOK_de", resourceCulture);
            }
        }
        
        internal static string ButtonRefresh {
            get {
                return ResourceManager.GetString("ButtonRefresh", resourceCulture);
            }
        }
        
        internal static string ButtonRefresh_de {
            get {
                return ResourceManager.GetString("ButtonRefresh_de", resourceCulture);
            }
        }
        
        internal static string ConnectSQL {
            get {
                return ResourceManager.GetString("ConnectSQL", resourceCulture);
            }
        }
        
        internal static string ConnectSQL_de {
            get {
                return ResourceManager.GetString("ConnectSQL_de", resourceCulture);
            }
        }
        
        internal static string DialogTitle {
            get {
                return ResourceManager.GetString("DialogTitle", resourceCulture);
            }
        }
        
        internal static string DialogTitle_de {
            get {
                return ResourceManager.GetString("DialogTitle_de", resourceCulture);
            }
        }
        
        internal static string DialogTitleFileSize {
            get {
                return ResourceManager.GetString("DialogTitleFileSize", resourceCulture);
            }
        }
        
        internal static string DialogTitleFileSize_de {
            get {
                return ResourceManager.GetString("DialogTitleFileSize_de", resourceCulture);
            }
        }

        internal static string ErrorAdmin {
            get {
                return ResourceManager.GetString("ErrorAdmin", resourceCulture);
            }
        }
        
        internal static string ErrorAdmin_de {
            get {
                return ResourceManager.GetString("ErrorAdmin_de", resourceCulture);
            }
        }

        internal static string ErrorDatabaseIpPbx {
            get {
                return ResourceManager.GetString("ErrorDatabaseIpPbx", resourceCulture);
            }
        }
        
        internal static string ErrorDatabaseIpPbx_de {
            get {
                return ResourceManager.GetString("ErrorDatabaseIpPbx_de", resourceCulture);
            }
        }
        
        internal static string ErrorSqlServer {
            get {
                return ResourceManager.GetString("ErrorSqlServer", resourceCulture);
            }
        }
        
        internal static string ErrorSqlServer_de {
            get {
                return ResourceManager.GetString("ErrorSqlServer_de", resourceCulture);
            }
        }
        
        internal static string FoundSqlEnterpriseServer {
            get {
                return ResourceManager.GetString("FoundSqlEnterpriseServer", resourceCulture);
            }
        }
        
        internal static string FoundSqlEnterpriseServer_de {
            get {
                return ResourceManager.GetString("FoundSqlEnterpriseServer_de", resourceCulture);
            }
        }
        
        internal static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }
        
        internal static string Header_de {
            get {
                return ResourceManager.GetString("Header_de", resourceCulture);
            }
        }
        
        internal static string InfoDatabaseIpPbx {
            get {
                return ResourceManager.GetString("InfoDatabaseIpPbx", resourceCulture);
            }
        }
        
        internal static string InfoDatabaseIpPbx_de {
            get {
                return ResourceManager.GetString("InfoDatabaseIpPbx_de", resourceCulture);
            }
        }
        
        internal static string InfoSizeDir {
            get {
                return ResourceManager.GetString("InfoSizeDir", resourceCulture);
            }
        }
        
        internal static string InfoSizeDir_de {
            get {
                return ResourceManager.GetString("InfoSizeDir_de", resourceCulture);
            }
        }
        
        internal static string InfoSqlServer {
            get {
                return ResourceManager.GetString("InfoSqlServer", resourceCulture);
            }
        }
        
        internal static string InfoSqlServer_de {
            get {
                return ResourceManager.GetString("InfoSqlServer_de", resourceCulture);
            }
        }
        
        internal static string InfoTotalSize {
            get {
                return ResourceManager.GetString("InfoTotalSize", resourceCulture);
            }
        }
        
        internal static string InfoTotalSize_de {
            get {
                return ResourceManager.GetString("InfoTotalSize_de", resourceCulture);
            }
        }
        
        internal static string LabelProgressBar {
            get {
                return ResourceManager.GetString("LabelProgressBar", resourceCulture);
            }
        }
        
        internal static string LabelProgressBar_de {
            get {
                return ResourceManager.GetString("LabelProgressBar_de", resourceCulture);
            }
        }
        
        internal static string LinkResult {
            get {
                return ResourceManager.GetString("LinkResult", resourceCulture);
            }
        }
        
        internal static string LinkResult_de {
            get {
                return ResourceManager.GetString("LinkResult_de", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap logoMain {
            get {
                object obj = ResourceManager.GetObject("logoMain", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NodeData {
            get {
                return ResourceManager.GetString("NodeData", resourceCulture);
            }
        }
        
        internal static string NodeData_de {
            get {
                return ResourceManager.GetString("NodeData_de", resourceCulture);
            }
        }
        
        internal static string NodeDatabase {
            get {
                return ResourceManager.GetString("NodeDatabase", resourceCulture);
            }
        }
        
        internal static string NodeDatabase_de {
            get {
                return ResourceManager.GetString("NodeDatabase_de", resourceCulture);
            }
        }
        
        internal static string NodeRinging {
            get {
                return ResourceManager.GetString("NodeRinging", resourceCulture);
            }
        }
        
        internal static string NodeRinging_de {
            get {
                return ResourceManager.GetString("NodeRinging_de", resourceCulture);
            }
        }
        
        internal static string NodeScripts {
            get {
                return ResourceManager.GetString("NodeScripts", resourceCulture);
            }
        }
        
        internal static string NodeScripts_de {
            get {
                return ResourceManager.GetString("NodeScripts_de", resourceCulture);
            }
        }
        
        internal static string NodeSkins {
            get {
                return ResourceManager.GetString("NodeSkins", resourceCulture);
            }
        }
        
        internal static string NodeSkins_de {
            get {
                return ResourceManager.GetString("NodeSkins_de", resourceCulture);
            }
        }
        
        internal static string NodeTotal {
            get {
                return ResourceManager.GetString("NodeTotal", resourceCulture);
            }
        }
        
        internal static string NodeTotal_de {
            get {
                return ResourceManager.GetString("NodeTotal_de", resourceCulture);
            }
        }
        
        internal static string NodeUser {
            get {
                return ResourceManager.GetString("NodeUser", resourceCulture);
            }
        }
        
        internal static string NodeUser_de {
            get {
                return ResourceManager.GetString("NodeUser_de", resourceCulture);
            }
        }
        
        internal static string NodeUserBitmaps {
            get {
                return ResourceManager.GetString("NodeUserBitmaps", resourceCulture);
            }
        }
        
        internal static string NodeUserBitmaps_de {
            get {
                return ResourceManager.GetString("NodeUserBitmaps_de", resourceCulture);
            }
        }
        
        internal static string NodeVoiceMail {
            get {
                return ResourceManager.GetString("NodeVoiceMail", resourceCulture);
            }
        }
        
        internal static string NodeVoiceMail_de {
            get {
                return ResourceManager.GetString("NodeVoiceMail_de", resourceCulture);
            }
        }
        
        internal static string SizeKB {
            get {
                return ResourceManager.GetString("SizeKB", resourceCulture);
            }
        }
        
        internal static string SizeKB_de {
            get {
                return ResourceManager.GetString("SizeKB_de", resourceCulture);
            }
        }
        
        internal static string SizeMB {
            get {
                return ResourceManager.GetString("SizeMB", resourceCulture);
            }
        }
        
        internal static string SizeMB_de {
            get {
                return ResourceManager.GetString("SizeMB_de", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon upcheck {
            get {
                object obj = ResourceManager.GetObject("upcheck", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string UpdateGreen {
            get {
                return ResourceManager.GetString("UpdateGreen", resourceCulture);
            }
        }
        
        internal static string UpdateGreen_de {
            get {
                return ResourceManager.GetString("UpdateGreen_de", resourceCulture);
            }
        }
        
        internal static string UpdateRed {
            get {
                return ResourceManager.GetString("UpdateRed", resourceCulture);
            }
        }
        
        internal static string UpdateRed_de {
            get {
                return ResourceManager.GetString("UpdateRed_de", resourceCulture);
            }
        }
        
        internal static string UpdateYellow {
            get {
                return ResourceManager.GetString("UpdateYellow", resourceCulture);
            }
        }
        
        internal static string UpdateYellow_de {
            get {
                return ResourceManager.GetString("UpdateYellow_de", resourceCulture);
            }
        }
    }
}
