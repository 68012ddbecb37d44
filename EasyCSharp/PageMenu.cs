/*
 * Builds the popup menu shown for editor pages, with Save, Save All, Close and Close All commands.
 * Each command's Click handler forwards straight to the matching ECSApplication method. The
 * constructor records in HasProject whether a project is loaded, and nothing in this class reads
 * that flag.
 */
namespace EasyCSharp {
    using System;
    using Crownwood.DotNetMagic.Menus;

    public class PageMenu : PopupMenu {
        ECSApplication _application;
        bool _hasproject;

        public bool HasProject {
            get {
                return _hasproject;
            }
            set {
                _hasproject = value;
            }
        }

        /// <summary>
        /// HasProject is set once here from whether the application has a project loaded.
        /// </summary>
        public PageMenu(ECSApplication application) {

            _application = application;
            // ProjectInfo is read only once, so a project opened or closed afterwards leaves
            // HasProject out of date until the setter is used.
            if (_application.ProjectInfo != null)
                _hasproject = true;
                else
            _hasproject = false;
            MenuCommand closecmd = new MenuCommand("&Close");
            MenuCommand closeallcmd = new MenuCommand("Close &All");
            MenuCommand separator = new MenuCommand("-");
            MenuCommand savecmd = new MenuCommand("&Save");
            MenuCommand saveallcmd=new MenuCommand("Sa&ve All");
            closecmd.Click += new EventHandler(this.close);
            closeallcmd.Click += new EventHandler(this.closeall);
            savecmd.Click += new EventHandler(this.save);
            saveallcmd.Click += new EventHandler(this.saveall);
            // Order here is the menu order: the two saves, a separator, then the two closes.
            this.MenuCommands.AddRange(new MenuCommand[]{
                												  savecmd,
                						  saveallcmd,
                						  separator,
                						  closecmd,
                						  closeallcmd});
        }
        /// <summary>
        /// The handlers pass on neither sender nor page; ECSApplication decides which file is saved
        /// or closed.
        /// </summary>
        private void close(object sender,EventArgs e) {
            _application.CloseFile();
        }
        private void closeall(object sender, EventArgs e) {
            _application.CloseAllFiles();
        }
        private void save(object sender, EventArgs e) {
            _application.SaveFile();
        }
        private void saveall(object sender, EventArgs e) {
            _application.SaveAllFiles();
        }



    }
}
