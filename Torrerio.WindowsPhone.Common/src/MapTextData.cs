/*
 * Holds a text grid map as a list of right-trimmed lines, where Width is the longest line and
 * Height is the line count. ParseMapString cuts a block of text into such maps. AdjustLayout
 * transposes a map so its long side suits the page orientation, and can also flip it. Cells past
 * the end of a short line are read as c_empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace Torrerio.WindowsPhone.Common
{
    public class MapTextData
    {
        public const char c_lineFeed = '\n';
        public const char c_carriageReturn = '\r';
        public const char c_wall_sign = '#';
        public const char c_empty = ' ';

        /// <summary>
        /// The lines can be shorter than Width, because trailing spaces are trimmed on every write.
        /// </summary>
        private List<string> _lines;

        private int _width;
        public int Width { get { return _width; } }

        public int Height { get { return _lines.Count; } }

        public MapTextData()
        {
            _lines = new List<string>();
            _width = 0;
        }

        public void AddLine(string line)
        {
            var trimmedLine = line.TrimEnd();
            // Width follows the longest trimmed line. For example, "# #  " is stored as "# #",
            // which gives a width of 3.
            _width = Math.Max(trimmedLine.Length, _width);
            _lines.Add(trimmedLine);
        }

        /// <summary>
        /// This returns the internal list itself, not a copy. AdjustLayout swaps in a new list, so
        /// a reference taken earlier keeps the old layout.
        /// </summary>
        public List<string> Lines
        {
            get
            {
                return _lines;
            }
        }

        public void AdjustLayout(PageOrientation orientaion)
        {
            AdjustLayout(orientaion, false);
        }
        public void AdjustLayout(PageOrientation orientaion, bool doMirror)
        {
            // The Portrait flag test covers both portrait directions. A rotation is needed when a
            // portrait page has a map wider than it is tall, or a landscape page has a map taller
            // than it is wide. For example, a map 5 wide and 3 high on a portrait page is rotated.
            bool rotateNecessary = ((orientaion & PageOrientation.Portrait) != 0) ? (Width > Height) : (Height > Width);
            if (!rotateNecessary && !doMirror)
            {
                return;
            }

            var newLines = new List<string>();
            int newWidth = 0;

            if (rotateNecessary)
            {
                // This is a transpose: new row i is old column i. For example, "ab" and "cd"
                // become "ac" and "bd", and a short old line fills its cell with c_empty.
                for (int i = 0; i < Width; i++)
                {
                    char[] newChars = new char[Height];
                    for (int j = Height - 1; j >= 0; j--)
                    {
                        newChars[j] = (i >= _lines[j].Length) ? c_empty : _lines[j][i];
                    }
                    string newLine = new string(newChars).TrimEnd();
                    newWidth = Math.Max(newLine.Length, newWidth);
                    newLines.Add(newLine);
                }
            }

            // Mirroring works on the map as rotated above, when it was rotated.
            if (doMirror)
            {
                // The rotated grid is committed first, so that Width, Height and _lines in the
                // mirror loop describe it instead of the original.
                if (rotateNecessary)
                {
                    _width = newWidth;
                    _lines = newLines;
                    newLines = new List<string>();
                    newWidth = 0;
                }
                // Rows are taken from the bottom up and each row is reversed, which flips both
                // ways. For example, "ab" and "c" (width 2) become " c" and "ba", keeping the
                // leading spaces.
                for (int i = Height - 1; i >= 0; i--)
                {
                    char[] newChars = new char[Width];
                    for (int j = 0; j < Width; j++)
                    {
                        newChars[j] = (Width - 1 - j >= _lines[i].Length) ? c_empty : _lines[i][Width - 1 - j];
                    }
                    string newLine = new string(newChars).TrimEnd();
                    newWidth = Math.Max(newLine.Length, newWidth);
                    newLines.Add(newLine);
                }
            }

            // finalize
            _width = newWidth;
            // Both branches leave their output in newLines, so this one assignment covers
            // rotate-only, mirror-only and both.
            _lines = newLines;
        }

        /// <summary>
        /// Splits on CR and LF, dropping empty entries; a run of lines containing '#' forms one
        /// map, and any line without '#', or the end of the text, ends it.
        /// </summary>
        public static List<MapTextData> ParseMapString(string s)
        {
            var result = new List<MapTextData>();

            // RemoveEmptyEntries drops blank lines and the empty pieces that CRLF leaves. A blank
            // line therefore never separates two maps: "#a", a blank line, then "#b" form a single
            // map.
            var lines = s.Split(new char[] { c_lineFeed, c_carriageReturn }, StringSplitOptions.RemoveEmptyEntries);

            MapTextData curMapTextData = null;
            foreach (var line in lines)
            {
                if (line.IndexOf(c_wall_sign) >= 0)
                {
                    if (curMapTextData == null)
                    {
                        curMapTextData = new MapTextData();
                    }

                    curMapTextData.AddLine(line);
                }
                else
                {
                    if (curMapTextData != null)
                    {
                        result.Add(curMapTextData);
                        curMapTextData = null;
                    }
                }
            }

            if (curMapTextData != null)
            {
                result.Add(curMapTextData);
            }

            // Return result
            return result;
        }
    }

   
    
}
