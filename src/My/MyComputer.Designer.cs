namespace ValvoTra.My {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using Microsoft.VisualBasic.Devices;
    
    [GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal class MyComputer : Computer {
        
        [System.Diagnostics.DebuggerHiddenAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public MyComputer() {
        }
    }
}
