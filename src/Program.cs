using System.IO;
using System.Threading.Tasks;

namespace copy
{
  class Program
  {
    static void Main( string[] args )
    {
      string sourcePath = args[0];
      string destPath = args[1];
      CopyDirectory( sourcePath, destPath );
    }

    private static void CopyDirectory( string sourcePath, string destPath )
    {
      if (!Directory.Exists(destPath))
      {
        Directory.CreateDirectory(destPath);
      }

      Parallel.ForEach( Directory.GetFiles( sourcePath ), file =>
      {
        string destFilePath = Path.Combine( destPath, Path.GetFileName( file ) );
        FileInfo sourceFile = new FileInfo( file );
        FileInfo destFile = new FileInfo( destFilePath );

        if ( File.Exists( destFilePath ) )
        {
          // Any timestamp difference triggers a copy, including a destination newer than the
          // source.
          bool timeDiffers = ( destFile.LastWriteTime != sourceFile.LastWriteTime );
          bool sizeDiffers = ( destFile.Length.ToString() != sourceFile.Length.ToString() );

          if ( timeDiffers || sizeDiffers )
          {
            // The copy overwrites the old file, so it is not deleted before the source is opened.
            File.Copy( file, destFilePath, true );
            // The FileInfo was created before the copy, so this sets the attributes of the new
            // file by path; a read-only source would otherwise stay read-only here and make the
            // next copy fail.
            destFile.Attributes = FileAttributes.Normal;
          }
        }
        else
        {
          File.Copy( file, destFilePath );
          destFile.Attributes = FileAttributes.Normal;
        }
      } );

      // Subfolders are handled one at a time after this folder's files finish.
      string[] directories = Directory.GetDirectories( sourcePath );
      foreach ( string folder in directories )
      {
        string name = Path.GetFileName( folder );
        string dest = Path.Combine( destPath, name );
        CopyDirectory( folder, dest );
      }
    }
  }
}
