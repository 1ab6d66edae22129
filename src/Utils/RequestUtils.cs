/*
 * Turns a URL into a flat file name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils
{
    public static class RequestUtils
    {
        private static string oldBucket = "solrevex-bucker";
        public static string GetFilenameFromUrl(string url)
        {
            url = url.Replace(" ", "%20");
            //remove the old bucket name
            int oldBucketPos = url.IndexOf(oldBucket);
            string fileName = "";
            // If the bucket name appears after position 0, everything from it onward is kept;
            // otherwise only the last path segment is kept.
            if (oldBucketPos > 0)
            {
                fileName = url.Remove(0, oldBucketPos);
            }
            else
            {
                // A trailing slash is dropped first, so "a/b/" yields "b".
                if (url.Last() == '/')
                {
                    url = url.Remove(url.Length - 1);
                }

                fileName = url.Split('/').Last();
            }


            fileName = fileName.Replace("oldBucket", "");

            // Slashes become underscores. For example, "x/my file.png" gives "my%20file.png".
            fileName = fileName.Replace("/", "_");
            return fileName;
        }
    }
}
