/*
 * Tests a copy program, loaded by assembly name, by invoking its entry point with a source and a
 * destination folder and then reading the destination. Each test builds new temporary folders. One
 * test checks that a nested tree, including a read-only file, lands under parent folders that did
 * not yet exist, without the read-only flag. The other runs twice and checks that the second run
 * rewrites only files whose length or last write time differs.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace copy.Tests
{
  public class CopyTests
  {
    static void Run( string source, string dest )
    {
      // The single argument is a string array, so the entry point must take one.
      Assembly.Load( "copy" ).EntryPoint.Invoke( null, new object[] { new[] { source, dest } } );
    }

    static string NewFolder()
    {
      string path = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
      Directory.CreateDirectory( path );
      return path;
    }

    [Fact]
    public void CopiesTreeIntoMissingDestination()
    {
      string source = NewFolder();
      // Neither "a" nor "b" exists yet.
      string dest = Path.Combine( NewFolder(), "a", "b" );
      Directory.CreateDirectory( Path.Combine( source, "sub" ) );
      File.WriteAllText( Path.Combine( source, "root.txt" ), "root" );
      string nested = Path.Combine( source, "sub", "nested.txt" );
      File.WriteAllText( nested, "nested" );
      File.SetAttributes( nested, FileAttributes.ReadOnly );

      Run( source, dest );

      Assert.Equal( "root", File.ReadAllText( Path.Combine( dest, "root.txt" ) ) );
      string copied = Path.Combine( dest, "sub", "nested.txt" );
      Assert.Equal( "nested", File.ReadAllText( copied ) );
      Assert.False( File.GetAttributes( copied ).HasFlag( FileAttributes.ReadOnly ) );
    }

    [Fact]
    public void ReplacesOnlyFilesWhoseSizeOrTimeDiffers()
    {
      string source = NewFolder();
      string dest = NewFolder();
      foreach ( string name in new[] { "size", "time", "same" } )
      {
        File.WriteAllText( Path.Combine( source, name ), "source" );
      }
      Run( source, dest );

      // Eleven characters against the six of "source", so only the length differs once the time is
      // matched below.
      File.WriteAllText( Path.Combine( dest, "size" ), "longer text" );
      File.WriteAllText( Path.Combine( dest, "time" ), "later!" );
      File.SetLastWriteTime( Path.Combine( dest, "time" ), DateTime.Now.AddHours( 1 ) );
      // Also six characters, so with time matched only the content differs and the file must be
      // left alone.
      File.WriteAllText( Path.Combine( dest, "same" ), "other!" );
      foreach ( string name in new[] { "size", "same" } )
      {
        File.SetLastWriteTime( Path.Combine( dest, name ), File.GetLastWriteTime( Path.Combine( source, name ) ) );
      }
      Run( source, dest );

      Assert.Equal( "source", File.ReadAllText( Path.Combine( dest, "size" ) ) );
      Assert.Equal( "source", File.ReadAllText( Path.Combine( dest, "time" ) ) );
      Assert.Equal( "other!", File.ReadAllText( Path.Combine( dest, "same" ) ) );
    }
  }
}
