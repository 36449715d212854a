/*
 * A forward-moving cursor over text with XML-like tags. _offset is the cursor. IsNode reads the
 * tag name at the cursor into CurrentNode and records where the opening tag is. SetClosingNode
 * then finds the first matching "</name>" after it. NodeValue returns the text between the two
 * tags, and RemoveNode moves the cursor past the closing tag. NodeValue and RemoveNode therefore
 * need a successful IsNode(name) or NextNode first. Matching does not account for nested elements
 * that share a name.
 */
using System;
using System.IO;

namespace Telviren.SDK.Data.IO.Met
{
    public class StringBuffer
    {
        private string _buffer;
        private int _offset;
        private Node _openNode;
        private Node _closeNode;

        public bool Valid { get; private set; }
        public string CurrentNode { get; set; }

        public bool Verbose { get; set; }

        public StringBuffer(string buf)
        {
            _buffer = buf;
            CurrentNode = "";
            Valid = true;
            _offset = 0;
            _openNode = new Node();
            _closeNode = new Node();
        }

        /// <summary>
        /// If the file cannot be read, Valid is false and the other fields keep their default
        /// values.
        /// </summary>
        public StringBuffer(FileInfo f)
        {
            try {
                _buffer = File.ReadAllText(f.FullName);
                CurrentNode = "";
                Valid = true;
                _offset = 0;
                _openNode = new Node();
                _closeNode = new Node();
            } catch (Exception e) {
                Valid = false;
                Console.WriteLine(e);
            }
        }

        private class Node
        {
            public int Begin;
            public int End;
            public bool Valid;

            public Node()
            {
            }
        }

        /// <summary>
        /// The search starts at the cursor, so the cursor only moves forward. When the needle is
        /// not found, the cursor is left where it was.
        /// </summary>
        public bool SetFirstOf(string needle)
        {
            var begin = _buffer.IndexOf(needle, _offset);
            if (begin == -1)
            {
                return false;
            }
            _offset = begin;
            return true;
        }

        /// <summary>
        /// The cursor is expected to be on '&lt;'. The name is all text up to the next '&gt;', so
        /// "&lt;METING&gt;" gives "METING", and any attributes inside the tag would be part of the
        /// name.
        /// </summary>
        public bool IsNode()
        {
            //check alignment
            var end = _buffer.IndexOf(">", _offset);
            if (end == -1)
            {
                return false;
            }

            int first = _offset + 1;
            int last = end - first;

            CurrentNode = _buffer.Substring(first, last);
            _openNode.Begin = _offset;
            _openNode.End = end;
            _openNode.Valid = true;
            _closeNode.Valid = false;
            return true;
        }

        public bool IsNode(string name, StringComparison comparer)
        {
            // CurrentNode is updated even when the name does not match. NextNode relies on this to
            // skip a non-matching element by its own closing tag.
            return IsNode() && SetClosingNode() && CurrentNode.Equals(name, comparer);
        }

        public bool IsNode(string name)
        {
            return IsNode(name, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool SetClosingNode()
        {
            var search = "</" + CurrentNode + ">";
            // The search begins at the opening tag's '>'. For "</A>" found at index 10, End
            // becomes 13, which is the closing '>'.
            var begin = _buffer.IndexOf(search, _openNode.End);
            if (begin == -1)
            {
                return false;
            }
            _closeNode.Valid = true;
            _closeNode.Begin = begin;
            _closeNode.End = begin + search.Length - 1;
            return true;
        }


        public void Debug(int count)
        {
            if (!Verbose)
            {
                return;
            }
            try
            {
                // If fewer than count characters follow the cursor, nothing of the buffer text is
                // printed. Any exception from printing is swallowed.
                count = ((_buffer.Length - 1 - _offset) < count) ? 0 : count;
                Console.WriteLine("[NODE]" + CurrentNode);
                Console.WriteLine("[HEAD]" + _buffer.Substring(_offset, count));
            }
            catch (Exception)
            {
            }
        }

        public string NodeValue()
        {
            // For "<V>1.0</V>" the opening End is 2 and the closing Begin is 6, so this returns
            // the three characters at index 3, "1.0".
            return _buffer.Substring(_openNode.End + 1, _closeNode.Begin - _openNode.End - 1);
        }

        public void RemoveNode()
        {
            // The cursor lands just after the closing '>', so the next search starts behind this
            // element.
            _offset = _closeNode.End + 1;
            Debug(20);
        }

        /// <summary>
        /// Skips elements until one named s is found. Returns false when no further '&lt;' follows
        /// or skipping moves _offset back to where the search began.
        /// </summary>
        public bool NextNode(string s)
        {
            var old = _offset;
            SetFirstOf("<");
            // Each skipped element is passed over whole, including its children, so only elements
            // at the level of the cursor are checked against s.
            while (!IsNode(s))
            {
                Debug(40);
                RemoveNode();
                if (!SetFirstOf("<") || old == _offset)
                {
                    return false;
                }
            }
            // This runs the check again so that CurrentNode and both tag positions describe the
            // matched element when true is returned.
            return IsNode(s);
        }

        /// <summary>
        /// The cursor does not move. If the needle is absent, the result is an empty string rather
        /// than the rest of the text.
        /// </summary>
        public string ReadUntil(string needle)
        {
            var begin = _buffer.IndexOf(needle, _offset);
            if (begin == -1)
            {
                return "";
            }

            return _buffer.Substring(_offset, begin - _offset);
        }
    }
}
