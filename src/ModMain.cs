/*
 * Splits the raw command-line text into arguments and prints each one beside its Windows short
 * path form, or runs a console self-test of the parser when there are no arguments. Main reads the
 * text from Interaction.Command. ParseCommandLineArgs breaks that text first at semicolons and
 * then at double quotes. GetShortName passes each piece to the GetShortPathNameA API.
 * TestParseCommandLineArgsMain feeds fixed inputs to TestParseCommandLineArgs, which compares the
 * parser's output with an expected array and writes one Success or Failed line per case.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.InteropServices;

namespace BririNo
{
  [StandardModule]
  internal sealed class modMain
  {
    /// <summary>
    /// VBByRefStr passes each string by reference as a writable ANSI buffer, so text the API writes
    /// into lpszShortPath comes back in the caller's string. On success the return value is the
    /// length of the short path, and on failure it is 0.
    /// </summary>
    [DllImport("kernel32", EntryPoint = "GetShortPathNameA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern int GetShortPathName([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszLongPath, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszShortPath, int cchBuffer);
    public static void Main()
    {
      string[] args = GetCommandLineArgs();
      // An upper bound below zero means the array is empty, so the self-test runs instead and the
      // loop below prints nothing.
      if (Information.UBound((Array)args, 1) < 0)
        TestParseCommandLineArgsMain();
      foreach (string arg in args)
        Console.WriteLine(arg + "\t" + GetShortName(arg));
    }
    public static string[] GetCommandLineArgs()
    {
      string command = Interaction.Command();
      return ParseCommandLineArgs(ref command);
    }
    public static string[] ParseCommandLineArgs(ref string commands)
    {
      string[] args = new string[1];
      string delim = ";";
      string[] Arg_String = Strings.Split(commands, delim);
      object sStart = Information.LBound((Array)Arg_String, 1);
      object sFinish = Information.UBound((Array)Arg_String, 1);
      int i;
      object vStart;
      object vFinish;
      object s1Start, s1Finish;
      // An upper bound of -1 means Split produced no pieces, so that empty array is returned
      // unchanged; the next test catches any other negative bound.
      if (ObjectType.ObjTst(sFinish, (object)-1, false) == 0)
        return Arg_String;
      if (ObjectType.ObjTst(sFinish, 0, false) < 0)
        return Arg_String;
      // Each semicolon segment is split again at double quotes, so quotes act as separators. "A"
      // "B" splits into "", A, " ", B and "", and only A and B are kept. An unquoted A B has no
      // quote to split at, so it stays one argument.
      delim = "\"";
      var parseArg = new object[Convert.ToInt32(ObjectType.SubObj(sFinish, sStart)) + 1];
      int nj = 0;
      s1Start = Conversion.Val(sStart);
      s1Finish = Conversion.Val(sFinish);
      int forEndig = Convert.ToInt32(s1Finish);
      for (i = Convert.ToInt32(s1Start); i <= forEndig; i++)
      {
        parseArg[i] = Strings.Split(Arg_String[i], delim);
        vStart = Information.LBound((Array)parseArg[i], 1);
        vFinish = Information.UBound((Array)parseArg[i], 1);
        if (ObjectType.ObjTst(vFinish, (object)-1, false) != 0)
        {
          if (ObjectType.ObjTst(vFinish, 0, false) >= 0)
          {
            // Grows args, keeping earlier entries, to nj plus this segment's piece count, which is
            // enough if every piece is kept. For A;B the first segment sizes it to 1 and the
            // second to 2.
            args = (string[])Utils.CopyArray((Array)args, new string[Convert.ToInt32(ObjectType.SubObj(ObjectType.AddObj(nj, vFinish), vStart)) + 1]);
            for (object forIndex = vStart; Conversions.ToDouble(forIndex) <= Conversions.ToDouble(vFinish); forIndex = Conversions.ToDouble(forIndex) + 1)
            {
              // A piece that is empty or all whitespace after trimming is dropped. A kept piece is
              // stored untrimmed, so "A ;B" yields "A " with its trailing space.
              if (Operators.CompareString(Strings.Trim(Conversions.ToString(NewLateBinding.LateIndexGet(parseArg[i], new object[] { forIndex }, null))), "", false) != 0)
              {
                args[Convert.ToInt32(nj)] = Conversions.ToString(NewLateBinding.LateIndexGet(parseArg[i], new object[] { forIndex }, null));
                nj = Convert.ToInt32(nj + 1);
              }
              else
              {
                // Dropping a piece removes the last slot. The length always equals nj plus the
                // pieces still to be read, so the removed slot is never one already filled; in the
                // "A" "B" case the five slots shrink three times to two.
                args = (string[])Utils.CopyArray((Array)args, new string[Information.UBound((Array)args, 1)]);
              }
            }
          }
        }
      }
      // If every piece was blank, for example a command of one space, the array ends with zero
      // length.
      return args;
    }
    public static void TestParseCommandLineArgsMain()
    {
      // Each case pairs a command with the array the parser should return, and sTest carries over
      // to the following cases until it is reassigned.
      string[] sTest = Strings.Split("X;Y;Z", ";");
      string command = "A;B";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("X;Y", ";");
      command = "A;B";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("X;Y", ";");
      command = "A;B;C";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = new string[0];
      command = "";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("A", ";");
      command = "A";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "\"A\"";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("A;B", ";");
      command = "A;B";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "\"A\"\"B\"";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "\"A\" \"B\"";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("A;B;C", ";");
      command = "A;B;C";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "\"A\" \"B\" \"C\"";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "\"A\" \"B\";C";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "A;\"B\" \"C\"";
      TestParseCommandLineArgs(ref command, ref sTest);
      sTest = Strings.Split("A;B;C;D", ";");
      command = "A;B;C;D";
      TestParseCommandLineArgs(ref command, ref sTest);
      command = "A;\"B\" \"C\";D";
      TestParseCommandLineArgs(ref command, ref sTest);
    }
    public static void TestParseCommandLineArgs(ref string command, ref string[] sTest)
    {
      // Expected count. An empty list gives 0.
      int iTest = checked(Information.UBound(sTest, 1) - Information.LBound(sTest, 1) + 1);
      var args = ParseCommandLineArgs(ref command);
      int lbound = Information.LBound((Array)args, 1);
      int uboundArg = Information.UBound((Array)args, 1);
      int nArg = checked(uboundArg - lbound + 1);
      // results holds the Success or Failed prefix and results2 collects the report; any mismatch
      // switches the prefix to Failed.
      object results = "Success: ";
      object results2 = "IN=" + command;
      if (checked(iTest - nArg) != 0)
      {
        results = "Failed: ";
        results2 = results2 + "#N=" + nArg.ToString() + " #NOT# " + iTest.ToString() + "#Out=";
      }
      else
      {
        results2 = results2 + "#N=" + nArg.ToString() + "#Out=";
      }
      int i;
      int ForEndig = lbound;
      int ForEndig2 = uboundArg;
      // Compares the parsed arguments with the expected values by position, and flags any index
      // beyond the expected array as #EXTRA#.
      for (i = ForEndig; i <= ForEndig2; i = checked(i + 1))
        if (i <= Information.UBound((Array)sTest, 1))
        {
          if (Operators.CompareString(sTest[i], args[i], false) != 0)
          {
            results = "Failed: ";
            results2 = results2 + " " + i.ToString() + "=" + args[i] + " #NOT# " + sTest[i];
          }
          else
          {
            results2 = results2 + " " + i.ToString() + "=" + args[i];
          }
        }
        else
        {
          results = "Failed: ";
          results2 = results2 + " " + i.ToString() + "=" + args[i] + " #EXTRA# ";
        }
      // When fewer arguments came back than expected, the loop above leaves i one past the last
      // parsed index, so the remaining expected values are listed as #MISSING# from there.
      if (Information.UBound((Array)sTest, 1) > uboundArg)
      {
        int ForEndig3 = i;
        int ForEndig4 = Information.UBound((Array)sTest, 1);
        for (i = ForEndig3; i <= ForEndig4; i = checked(i + 1))
        {
          results = "Failed: ";
          results2 = results2 + " " + i.ToString() + "=" + " #MISSING# " + sTest[i];
        }
      }
      Console.WriteLine(Conversions.ToString(results) + Conversions.ToString(results2));
    }
    public static string GetShortName(string sLongFileName)
    {
      // The 255-space buffer and its length give the API room for a short path of up to 254
      // characters plus the terminator it writes.
      string sShortName = Strings.Space(255);
      int iLen = Strings.Len(sShortName);
      int i = GetShortPathName(ref sLongFileName, ref sShortName, iLen);
      // Keeps only the characters the API reported, so a return of 0 yields an empty string.
      return Strings.Left(sShortName, i);
    }
  }
}
