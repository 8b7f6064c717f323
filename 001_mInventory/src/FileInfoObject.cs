/*
 * Holds a saved photo file's name and the path it landed at.
 */
using System;

namespace mInventory
{
    public class FileInfoObject
    {
        public String fileName;
        public String filePath;

        public FileInfoObject() 
        { 
        }
    }
}
