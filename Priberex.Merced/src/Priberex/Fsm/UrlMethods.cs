/*
 * Cleans up URL matches: trailing dots and spaces are trimmed, a quote, bracket or comma after the
 * last path segment is cut off, and paths of non-http schemes are URL-encoded segment by segment.
 */
using System;
using System.Web;

namespace Priberex.Fsm
{
    public static class UrlMethods
    {
        public static bool TryPostProcess(ref string tag, ref string match)
        {
            // Always succeeds and leaves the tag unchanged.
            match = PostProcess(match);
            return true;
        }

        public static string PostProcess(string match)
        {
            int pathIndex = match.IndexOf("://") + 3;
            int pathIndex2 = pathIndex + 1;
            if (match[pathIndex2] == ':')
            { pathIndex += 2; }
            int end = match.Length - 1;
            while (match[end] == '.' || match[end] == ' ')
            { end -= 1; }
            int openingDelimiter = end+1;
            for (int i = end; i >= 0; i--)
            {
                switch (match[i])
                {
                    case ' ':
                    case '"':
                    case ')':
                    case '\'':
                    case ',':
                        openingDelimiter = i;
                        break;
                }
                if ('/' == match[i] || '.' == match[i])
                { break; }
            }
            // check to see if url is in a quote or paranthesis
            if (openingDelimiter != (end + 1))
            {
                match = match.Substring(0, openingDelimiter);
            }
            else
            {
                match = match.Substring(0, end + 1);
            }
            string m, hostname = match.Substring(0, pathIndex);
            // Only non-http schemes get their path encoded, one segment at a time so the '/'
            // separators survive.
            if (!hostname.StartsWith("http"))
            {
                string path = match.Substring(pathIndex);
                string[] p1 = path.Split('/');
                string[] p2 = new string[p1.Length];
                for (int i = 0; i < p1.Length; i++)
                {
                    p2[i] = System.Web.HttpUtility.UrlEncode(p1[i]);
                }
                m = hostname + String.Join("/", p2);
            }
            else
                m = match;
            return m;
        }
    }
}
