/*
 * Extension helpers for strings: cutting text around a character, undoing XML entity escapes,
 * hashing, and choosing one URL line for the running platform. GetPlatformURL relies on
 * FindStringStartingWith to choose among newline-separated candidates. Both MD5 helpers encode
 * text as ASCII before hashing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
    public static string SubstringAtChar(this string obj, char search)
    {
        // Returns the text before the first occurrence of search. For example, "key=val" with '='
        // gives "key". Text without the character comes back whole, and a leading match gives an
        // empty string.
        int chPos = obj.IndexOf(search);
        if (chPos < 0)
        {
            return obj;
        }
        else if (chPos == 0)
        {
            return string.Empty;
        }
        else
        {
            return obj.Substring(0, chPos);
        }
    }

    public static string SubstringAfterChar(this string obj, char search)
    {
        int chPos = obj.IndexOf(search);
        if (chPos < 0)
        {
            return obj;
        }
        else
        {
            // If search is the last character, the length is zero and the result is empty. For
            // example, "a/b" with '/' gives "b".
            return obj.Substring(chPos + 1, obj.Length - chPos - 1);
        }
    }

    public static string SubstringAfterLastChar(this string obj, char search)
    {
        // Splits at the last occurrence, so "a/b/c" with '/' gives "c".
        int chPos = obj.LastIndexOf(search);
        if (chPos < 0)
        {
            return obj;
        }
        else
        {
            return obj.Substring(chPos + 1, obj.Length - chPos - 1);
        }
    }

    public static string UnescapeXML(this string s)
    {
        // Null and empty input are returned unchanged.
        if (string.IsNullOrEmpty(s)) return s;

        string returnString = s;
        returnString = returnString.Replace("&apos;", "'");
        returnString = returnString.Replace("&quot;", "\"");
        returnString = returnString.Replace("&gt;", ">");
        returnString = returnString.Replace("&lt;", "<");
        // &amp; is replaced last so that "&amp;lt;" becomes "&lt;" and not "<"; moving it earlier
        // would unescape twice.
        returnString = returnString.Replace("&amp;", "&");

        return returnString;
    }

    public static int CalculateMD5HashSum(this string input)
    {
        MD5 md5 = MD5.Create();

        // The result is the sum of the 16 MD5 bytes, so it lies between 0 and 4080 and many inputs
        // share a value. Null and empty input give 0.
        if (input == null || input.Length == 0) return 0;

        byte[] inputBytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        int sum = 0;

        for (int i = 0; i < hash.Length; i++)
        {
            sum = sum + hash[i];
        }

        return sum;
    }

    /// <summary>
    /// A hash of the text that is the same in every run, unlike string.GetHashCode on .NET, so
    /// the ids saved from names find their objects again after a restart.
    /// </summary>
    public static int StableHashCode(this string input)
    {
        // Input must not be null. For example, "a" gives 23*31+97 = 810. Overflow wraps instead of
        // throwing.
        int hash = 23;
        for (int i = 0; i < input.Length; i++)
        {
            hash = unchecked(hash * 31 + input[i]);
        }
        return hash;
    }

    public static string CalculateMD5Hash(this string input)
    {
        // Null is hashed as the empty string.
        if (input == null) input = string.Empty;
        
        MD5 md5 = MD5.Create();

        byte[] inputBytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" writes each byte as two uppercase hex digits, giving 32 characters.
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public static string FindStringStartingWith(string[] candidates, string header, string fallback)
    {
        string result = string.Empty;

        // The first candidate starting with header is returned at once. Otherwise the last
        // candidate starting with fallback wins, and an empty string is returned if nothing
        // matches.
        for (int i = 0; i < candidates.Length; i++)
        {
            if (candidates[i].StartsWith(header))
            {
                return candidates[i];
            }

            if (candidates[i].StartsWith(fallback))
            {
                result = candidates[i];
            }
        }

        return result;
    }

    public static string GetPlatformURL(this string inputURL, RuntimePlatform platform)
    {
        // Single-line input is taken as one URL for all platforms.
        if (!inputURL.Contains("\n"))
        {
            return inputURL; // Return as is
        }

        // Only '\n' separates lines, so any '\r' stays at the end of a line.
        string[] splittedURLs = inputURL.Split('\n');
        string result = string.Empty;

        switch (platform)
        {
            // IOS
            case RuntimePlatform.IPhonePlayer:
                result = FindStringStartingWith(splittedURLs, "ioshttp", "http").Replace("ioshttp", "http");
                break;

            // Android
            case RuntimePlatform.Android:
                result = FindStringStartingWith(splittedURLs, "androidhttp", "http").Replace("androidhttp", "http");
                break;

            // Windows
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                result = FindStringStartingWith(splittedURLs, "windowshttp", "http").Replace("windowshttp", "http");
                break;

            // MAC
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                result = FindStringStartingWith(splittedURLs, "machttp", "http").Replace("machttp", "http");
                break;

            default:
                // Other platforms take the first line that starts with "http".
                result = FindStringStartingWith(splittedURLs, "http", "http");
                break;
        }


        return result;
    }
}
