/*
 * Holds plain data read from workshop content. GCMFile keeps the text lines of a stream after the
 * first, and JobList groups jobs into eight round lists that are looked up by zero-based index.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class GCMFile
    {
        List<string> m_strings;
        public List<string> Strings
        {
            get
            {
                return m_strings;
            }
        }

        public GCMFile()
        {
            m_strings = new List<string>();
        }
        /// <summary>
        /// The first line is read and discarded, and each later line is kept in order. Closing the
        /// reader also closes the stream passed in, and an empty stream leaves Strings empty.
        /// </summary>
        public GCMFile(Stream stream)
        {
            m_strings = new List<string>();
            StreamReader reader = new StreamReader(stream);
            bool first = true;
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                if (first)
                    first = false;
                else
                    m_strings.Add(line);
            }
            reader.Close();
        }
    }

    public class JobList
    {
        string name;

        List<Job> Round_1;
        List<Job> Round_2;
        List<Job> Round_3;
        List<Job> Round_4;
        List<Job> Round_5;
        List<Job> Round_6;
        List<Job> Round_7;
        List<Job> Round_8;

        /// <summary>
        /// Indices 0 to 7 map to Round_1 to Round_8. Any other value, such as 8 or -1, returns
        /// Round_1.
        /// </summary>
        public List<Job> GetRound(int round)
        {
            switch (round)
            {
                case 0:
                    return Round_1;
                case 1:
                    return Round_2;
                case 2:
                    return Round_3;
                case 3:
                    return Round_4;
                case 4:
                    return Round_5;
                case 5:
                    return Round_6;
                case 6:
                    return Round_7;
                case 7:
                    return Round_8;
                default:
                   return Round_1;
            }
        }
        /// <summary>
        /// Returns the first job in that round whose Name matches exactly, or null. An out-of-range
        /// round searches Round_1.
        /// </summary>
        Job getJob(string jobName, int round)
        {
            List<Job> jobs = GetRound(round);
            foreach (Job job in jobs)
            {
                if (job.Name == jobName)
                {
                    return job;
                }
            }
            return null;
        }
        /// <summary>
        /// All eight round lists start empty, so GetRound never returns null.
        /// </summary>
        public JobList(string name)
        {
            this.name = name;

            Round_1= new List<Job>();
            Round_2 = new List<Job>();
            Round_3 = new List<Job>();
            Round_4 = new List<Job>();
            Round_5 = new List<Job>();
            Round_6 = new List<Job>();
            Round_7 = new List<Job>();
            Round_8 = new List<Job>();
        }
    }
}
