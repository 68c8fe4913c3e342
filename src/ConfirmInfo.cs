/*
 * Bundles a dialog title, a yes/no callback and two optional button labels that default to empty
 * strings.
 */
using System;

    public struct ConfirmInfo {
        public string title;
        public Action<bool> cb;
        public string option1Txt;
        public string option2Txt;

    public ConfirmInfo(string _title,Action<bool> _cb, string _option1Txt=""
        , string _option2Txt=""
    )
    {
        title = _title; cb = _cb;option1Txt = _option1Txt;option2Txt = _option2Txt;
    }
}
