/*
 * Wraps an XmlSelectorData value as event arguments for the handlers that receive it.
 */
using System;
using System.Windows.Forms;

namespace TOOL {
    public class SelectorInfoEventArgs : EventArgs {
        public XmlSelectorData selectorData;
        public SelectorInfoEventArgs( XmlSelectorData sData ) {
            selectorData = sData;
        }
    }
}
