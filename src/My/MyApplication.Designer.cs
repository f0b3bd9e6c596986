namespace ValvoTra.My {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using Microsoft.VisualBasic.ApplicationServices;
    
    
    // NOTE: This file is auto-generated; do not modify it directly.  To make changes,
    // or if you encounter build errors in this file, go to the Project Designer
    // (go to Project Properties or double-click the My Project node in
    // Solution Explorer), and make changes on the Application tab.
    //
    
    [GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal class MyApplication : ApplicationBase {
        [System.Diagnostics.DebuggerNonUserCode()]
        public MyApplication() {
        }
    }
}
