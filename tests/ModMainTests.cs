/*
 * xUnit tests for modMain's argument splitting, its self-test report printed to the console, and
 * its short-name lookup on a real temporary folder. The console test swaps Console.Out and
 * restores it in finally, so later output still reaches the real console.
 */
using System;
using System.IO;
using Xunit;

namespace BririNo.Tests
{
  public class ModMainTests
  {
    [Fact]
    public void ParseCommandLineArgs_SplitsOnSemicolonsAndQuotes()
    {
      // Doubled semicolons leave no empty field, spaces around an unquoted field are kept, and
      // quotes hold "B C" together as one field.
      string command = " A ;; \"B C\" ";
      Assert.Equal(new[] { " A ", "B C" }, modMain.ParseCommandLineArgs(ref command));
      command = "A;\"B\" \"C\";D";
      Assert.Equal(new[] { "A", "B", "C", "D" }, modMain.ParseCommandLineArgs(ref command));
    }

    [Fact]
    public void TestParseCommandLineArgsMain_WritesOneReportLinePerCase()
    {
      var output = new StringWriter();
      TextWriter console = Console.Out;
      Console.SetOut(output);
      try
      {
        modMain.TestParseCommandLineArgsMain();
      }
      finally
      {
        Console.SetOut(console);
      }
      string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
      Assert.Equal(15, lines.Length);
      Assert.Equal("Failed: IN=A;B#N=2 #NOT# 3#Out= 0=A #NOT# X 1=B #NOT# Y 2= #MISSING# Z", lines[0]);
      Assert.EndsWith("2=C #EXTRA# ", lines[2]);
      Assert.Equal("Success: IN=#N=0#Out=", lines[3]);
      for (int i = 3; i < 15; i++)
        Assert.StartsWith("Success: ", lines[i]);
    }

    [Fact]
    public void GetShortName_GivesTheExistingPathAndNothingForAMissingOne()
    {
      // The space in the name tests paths with spaces, and the GUID keeps the folder unique
      // between runs.
      string folder = Path.Combine(Path.GetTempPath(), "Brir iNo " + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        Assert.Equal(folder, modMain.GetShortName(folder));
        Assert.Equal("", modMain.GetShortName(Path.Combine(folder, "missing")));
      }
      finally
      {
        // Non-recursive delete works because the test never puts anything in the folder.
        Directory.Delete(folder);
      }
    }
  }
}
