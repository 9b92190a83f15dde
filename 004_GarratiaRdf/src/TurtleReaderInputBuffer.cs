/*
 * Presents a TextReader to the Turtle parser one line at a time, with a cursor into the current
 * line. Each line is loaded with "\r\n" appended, and the next line is loaded as soon as the
 * cursor passes the end. Peek and Read return -1 once input is exhausted.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Garratia.Rdf
{
    class TurtleReaderInputBuffer
    {
        private TextReader _input;
        private int _offset;
        /// <summary>
        /// Starts at -1 and becomes 0 when the constructor loads the first line, so Line is
        /// zero-based.
        /// </summary>
        private int _line = -1;
        private bool _endOfBuffer;
        /// <summary>
        /// Starts empty so that the offset equals the length at construction, which makes
        /// UpdateBuffer load the first line.
        /// </summary>
        private string _data = "";
        private bool spoSet;

        //debug info
        private Stack<RdfUri> _subj;
        private Stack<RdfUri> _pred;
        private Stack<RdfValue> _obj;
        private Stack<string> _status;

        #region internal properties

        internal int Line
        {
            get { return _line; } 
        }

        internal int Offset
        {
            get { return _offset; }
        }

        internal bool EndOfBuffer
        {
            get { return _endOfBuffer; }
        }
        #endregion

        #region constructors

        internal TurtleReaderInputBuffer(TextReader input)
        {
            Initialize(input);
        }
        #endregion

        /// <summary>
        /// Returns the offset within the current line only; no line is recorded, so Rewind is
        /// meaningful only while that line is still loaded.
        /// </summary>
        internal int Mark()
        {
            return _offset;
        }
        
        internal void Rewind(int n)
        {
            _offset = n;
        }

        /// <summary>
        /// Refuses to move past the end of the current line. Landing exactly on the end loads the
        /// next line.
        /// </summary>
        public bool Advance(int n)
        {
            if (_offset + n > _data.Length) return false;
            _offset += n;
            UpdateBuffer();
            return true;
        }

        internal int Read()
        {
            if (_endOfBuffer) return -1;
            int c = (int)_data[Offset];
            _offset++;
            UpdateBuffer();
            UpdateDebugInfo();
            return c;
        }

        internal char ReadChar()
        {
            return (char)Read();
        }

        /// <summary>
        /// UpdateBuffer keeps the offset inside the line until input ends, so indexing here stays
        /// in range.
        /// </summary>
        internal int Peek()
        {
            if (_endOfBuffer) return -1;
            return _data[_offset];
        }

        internal char PeekChar()
        {
            return (char)Peek();
        }

        /// <summary>
        /// Includes the appended "\r\n"; callers that match tokens here therefore never see the
        /// following line.
        /// </summary>
        internal string RestOfCurrentLine()
        {
            return _data.Substring(Offset);
        }

        internal void UpdateDebugInfo()
        {
        }

        private void Initialize(TextReader input)
        {
            _input = input;
            UpdateBuffer();
        }

        private void UpdateBuffer()
        {
            if (_endOfBuffer) return;
            if (_offset == _data.Length)
            {
                if (_input.Peek() == -1)
                {
                    _endOfBuffer = true;
                    return;
                }
                // ReadLine strips the line terminator, and appending "\r\n" gives every line the
                // same ending whatever the source used.
                _data = _input.ReadLine();
                _data += "\r\n";
                _line++;
                _offset = 0;
            }
        }

        /// <summary>
        /// Pops every element to build the text from top to bottom, then pushes them back in
        /// reverse so the stack ends up as it started.
        /// </summary>
        private string PrintStack<T>(Stack<T> stack)
        {
            StringBuilder sb = new StringBuilder();
            Stack<T> reversed = new Stack<T>();

            //print and read
            while (stack.Count != 0)
            {
                if (stack.Peek() == null) Console.WriteLine("issue");
                T pop = stack.Pop();
                sb.Append(string.Format("{0} <-- ", pop.ToString()));
                reversed.Push(pop);
            }
            while (reversed.Count != 0)
            {
                stack.Push(reversed.Pop());
            }
            return sb.ToString();
        }
    }
}
