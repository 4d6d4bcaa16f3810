/*
 * Reads a plain text list of mail servers into a sorted map keyed by section name. Each line not
 * starting with '#' is split on single spaces, and the first three non-empty pieces become
 * section, server and port. A fourth piece of exactly "1" turns SSL on. The caller's dictionary is
 * filled in place: it is emptied before a readable file is parsed and again on any exception, so
 * it never keeps part of a failed read.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace XMLParser
{
    public class MailParser
    {
        /// <summary>
        /// Returns true once an existing file has been read to its end, even if no line qualified;
        /// returns false when the file is missing or anything throws.
        /// </summary>
        public static bool QueryMailParser(String _path, ref SortedDictionary<String, MailServerData> _MailList)
        {
            var bReturn = false;
            
            try
            {

                // A missing file returns false without touching _MailList, so the caller keeps
                // what it held.
                if (File.Exists(_path))
		        {
                    _MailList.Clear();
                    String []_split = null;
                    String strRead = null;
                    

                    using (StreamReader sr = File.OpenText(_path))
                    {
                        while ((strRead = sr.ReadLine()) != null)
                        {
                            
                            // Only a '#' in the very first column marks a comment; a line such as
                            // "  # x" is parsed as data.
                            if (strRead.StartsWith("#")) continue;

                            var iField = 0;
                            var strSection = String.Empty;
                            var strServer = String.Empty;
                            var strPort = String.Empty;
                            var bSSL = false;

                            // Runs of spaces give empty pieces, which the Trim check skips; a tab
                            // is no separator, so "a\tb" stays one piece.
                            _split = strRead.Split(' ');

                            foreach (var strSplit in _split)
                            {
                                if (!strSplit.Trim().Equals(""))
                                {
                                    if(iField == 0)
                                    {
                                        strSection = strSplit;
                                    }
                                    else if(1 == iField)
                                    {
                                        strServer = strSplit;
                                    }
                                    else if(2 == iField)
                                    {
                                        strPort = strSplit;
                                    }
                                    else if(3 == iField)
                                    {
                                        // The fourth field ends the loop either way, so later
                                        // pieces are ignored: "A h 25 1" gives SSL true, "A h 25
                                        // yes" gives false.
                                        if(!strSplit.Equals("1"))
                                        {
                                            break;
                                        }
                                        bSSL = true;
                                        break;
                                    }
                                    iField++;
                                }

                            }

                            if (!strSection.Trim().Equals("") && !strServer.Trim().Equals("") && !strPort.Trim().Equals(""))
                            {
                                // Add throws on a repeated section name; the catch then empties
                                // the whole list.
                                _MailList.Add(strSection, new MailServerData { Server = strServer, Port = strPort, SSL=bSSL});
                            }
                        }
                    }
                    bReturn = true;
                }
            }
            catch (Exception)
            {
                _MailList.Clear();
                bReturn = false;
            }

            return bReturn;
        }

    }
}
