/*
 * Keeps a list of status lines, each with a state, and renders the whole list as one RTF document
 * that it hands to the delegate given to the constructor. Every Write or RemoveLastLine call
 * rebuilds and resends the complete document, and adding a line turns a preceding Active line into
 * Success. Static helpers escape text for RTF and build or parse hidden-text hyperlinks that carry
 * a numeric id.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CheckDbUpdate {
    class RtfLineWriter {
        public delegate void WriteRtf(string rtf);
        public enum LineState { InvalidLine, Active, Info, Success, Warning, Error }
        class RtfLine {
            private string _value;
            public string Value {
                get { return _value; }
                set { _value = value; }
            }
            private LineState _state;
            public LineState State {
                get { return _state; }
                set { _state = value; }
            }
            public RtfLine(string value, LineState state) {
                _value = value;
                _state = state;
            }
        }
        /// <summary>
        /// Font f0 draws the state symbols and f1 the message text; the cfN codes in the line
        /// templates index the color table, where entry 0 is the default color.
        /// </summary>
        const string RtfHeader =
            @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fprq2\fcharset2 Webdings;}" +
            @"{\f1\fswiss\fprq2\fcharset0 Microsoft Sans Serif;}}" + "\r\n" +
            @"{\colortbl;\red0\green0\blue255;\red0\green128\blue0;\red128\green0\blue0;\red64\green64\blue64;\red255\green204\blue0;}" + "\r\n" +
            @"\viewkind4\uc1\pard\fi-400\li400\tx400";
        const string RtfLineActive =
            @"\cf1\f0\fs22\'34\tab\cf0\f1\fs17 {0}\par" + "\r\n";  // arrow_right
        const string RtfLineInfo =
            @"\cf4\f0\fs22\'69\tab\cf0\f1\fs17 {0}\par" + "\r\n";    // info
        const string RtfLineSuccess =
            @"\cf2\f0\fs22\'61\tab\cf0\f1\fs17 {0}\par" + "\r\n";    // checkmark
        const string RtfLineWarning =
            @"\cf5\f0\fs22\'3C\tab\cf0\f1\fs17 {0}\par" + "\r\n";   // sign of no
        const string RtfLineError =
            @"\cf3\f0\fs22\'72\tab\cf0\f1\fs17 {0}\par" + "\r\n";   // cross
        const string RtfFooter = "}\r\n";

        private WriteRtf RtfOut;
        private List<RtfLine> _rtfLine;

        public RtfLineWriter(WriteRtf outDelegate) {
            RtfOut = outDelegate;
            _rtfLine = new List<RtfLine>();
        }

        public void Refresh() {
            StringBuilder rtf = new StringBuilder(RtfHeader);
            // Each value is inserted verbatim into its template, so it must already be valid RTF,
            // for example text passed through Escape. InvalidLine has no case and renders nothing.
            foreach (RtfLine line in _rtfLine) {
                switch (line.State) {
                    case LineState.Active:
                        rtf.Append(string.Format(RtfLineActive, line.Value));
                        break;
                    case LineState.Info:
                        rtf.Append(string.Format(RtfLineInfo, line.Value));
                        break;
                    case LineState.Success:
                        rtf.Append(string.Format(RtfLineSuccess, line.Value));
                        break;
                    case LineState.Warning:
                        rtf.Append(string.Format(RtfLineWarning, line.Value));
                        break;
                    case LineState.Error:
                        rtf.Append(string.Format(RtfLineError, line.Value));
                        break;
                }
            }
            rtf.Append(RtfFooter);
            RtfOut(rtf.ToString());
        }

        public void Write(string message) {
            Write(message, LineState.Active);
        }

        public void Write(string message, LineState state) {
            // Shows an unfinished step as done once the next line arrives: Write("A") then
            // Write("B") leaves A as Success and B as Active.
            if (LastLineState == LineState.Active) {
                LastLineState = LineState.Success;
            }
            _rtfLine.Add(new RtfLine(message, state));
            Refresh();
        }

        public void RemoveLastLine() {
            if (_rtfLine.Count > 0) {
                _rtfLine.RemoveAt(_rtfLine.Count - 1);
            }
            Refresh();
        }

        /// <summary>
        /// Reads InvalidLine when the list is empty; setting it on an empty list does nothing.
        /// </summary>
        public LineState LastLineState {
            get {
                if (_rtfLine.Count < 1) {
                    return LineState.InvalidLine;
                }
                return _rtfLine[_rtfLine.Count - 1].State;
            }
            set {
                if (_rtfLine.Count >= 1) {
                    _rtfLine[_rtfLine.Count - 1].State = value;
                }
            }
        }

        public static string Escape(string message) {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(message)) {
                foreach (char c in message) {
                    if (c >= ' ' && c < 128 && c != '\\' && c != '{' && c != '}') {
                        sb.Append(c);
                    } else if (c <= 255) {
                        sb.Append(@"\'" + string.Format("{0:x2}", (int)c));
                    } else {
                        sb.Append(@"\u" + string.Format("{0:d4}", (int)c) + "?");
                    }
                }
            }
            return sb.ToString();
        }
        // Returns RTF string based on local text and global id, highlights Text
        public static string Hyperlink(string text, int id) {
            string value = text.Replace(" ", @"\'a0");
            return string.Format(@"{{\v file://}}{0}{{\v #{1}}}", value, id);
        }
        // Returns local text based on RTF string
        public static string GetHyperlinkText(string hyperlink) {
            int pos = hyperlink.LastIndexOf('#');
            if (pos < 0 || !hyperlink.StartsWith("file://")) {
                return hyperlink;
            }
            return hyperlink.Substring(7, pos - 7);
        }
        // Returns global id based on RTF string
        public static int GetHyperlinkId(string hyperlink) {
            int pos = hyperlink.LastIndexOf('#');
            if (pos < 0 || !hyperlink.StartsWith("file://")) {
                return -1;
            }
            return Convert.ToInt32(hyperlink.Substring(pos + 1));
        }
    }
}
