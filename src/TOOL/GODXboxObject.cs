/*
 * Wraps the native xbdm debug library through P/Invoke to control a development console. It names
 * the console, opens a connection and sends prefixed debug-console commands. It also creates
 * directories, copies files and folder trees, reboots the console and launches titles. The
 * constructors preload xbdm.dll from the bin\win32 folder under the xedk environment variable. The
 * connection handle and its flag are static, so every instance shares one connection: Connect must
 * succeed before SendCommand, and Disconnect closes it. SUCCEEDED judges every checked library
 * result by its low 16 bits.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
			


namespace TOOL
{
	public class GODXboxObject
	{
		/// <summary>
		/// Native connection handle filled by DmOpenConnection; it is static, so all instances
		/// share it, and Disconnect resets it to null.
		/// </summary>
		public static unsafe void* pConnection = null;
		public static bool ecpConnected = false;

		/// <summary>
		/// Error codes compared with the low 16 bits of a library result, as MakeDir and
		/// CopyDirectory do with ALREADYEXISTS.
		/// </summary>
		private enum XBDMERR {
			NOERR = 0,
			ALREADYEXISTS = 10,
			DIRNOTEMPTY = 11,
			ENDOFLIST = 260
		}
            
		/// <summary>
		/// Flag bits for DmReboot, combined with OR; RunTitle passes WARM | STOP, which is 0x2 |
		/// 0x8 = 0xA.
		/// </summary>
		enum XBDMREBOOT {
			DMBOOT_WAIT = 0x00000001,
			DMBOOT_WARM = 0x00000002,
			DMBOOT_NODEBUG = 0x00000004,
			DMBOOT_STOP = 0x00000008
		}
                

		private string name;
		/// <summary>
		/// Prepended to every command sent over the connection, including the connect handshake.
		/// </summary>
		private static string debugConsoleCommandPrefix = "XCMD!";
		private static bool libLoaded = false;


		[DllImport("xbdm")] private static extern uint	DmMkdir(string	Dir); 
		[DllImport("xbdm")] private static extern uint	DmSendFileA(string	Src, string	Dst); 
		[DllImport("xbdm")] private static extern uint	DmDeleteFile(string	Src, bool IsDir); 
		[DllImport("xbdm")] private static extern uint	DmSetXboxName(string	Name); 
		[DllImport("xbdm")] private static extern uint	DmSetXboxNameNoRegister(string	Name);
		[DllImport("xbdm")] private static extern uint DmReboot(UInt32	Flags);
		[DllImport("xbdm")] private static extern uint	DmGo(); 
		[DllImport("xbdm")] private static extern uint	DmScreenShot(string	FileName);
		[DllImport("xbdm")] private unsafe static extern uint DmGetDiskFreeSpace(string DriveName, LARGE_INTEGER *pBytesAvailToCaller, LARGE_INTEGER *pTotalBytes, LARGE_INTEGER *pFreeBytes); 
            		[DllImport("xbdm")] private unsafe static extern uint DmWalkDir(UInt32 **ppWalkDir, string Dir, ref DM_FILE_ATTRIBUTES pDmFileAttrib); 
		[DllImport("xbdm")] private static extern uint DmGetFileAttributes(string Src, ref DM_FILE_ATTRIBUTES pFileAttrib); 
		[DllImport("xbdm")] private static extern uint DmSetFileAttributes(string Src, ref DM_FILE_ATTRIBUTES pFileAttrib); 
		[DllImport("xbdm")] private unsafe static extern uint DmCloseDir(UInt32 *pWalkDir); 
		[DllImport("xbdm")] private unsafe static extern uint DmOpenConnection(ref void* pConnection); 
		[DllImport("xbdm")] private unsafe static extern uint DmCloseConnection(void *pConnection); 
		[DllImport("xbdm")] private unsafe static extern uint DmOpenNotificationSession(UInt32 Flags, void *pSession); 
		[DllImport("xbdm")] private unsafe static extern uint DmSendCommand(void *pConnection, string Command, StringBuilder Response, ref UInt32 ResponseSize); 
		[DllImport("xbdm")] private static extern uint DmSetTitle(string Dir, string Title, string CmdLine);
		[DllImport("xbdm")] private static extern uint DmGetNameOfXbox(StringBuilder Name, ref uint Size, uint Resolvable);
		[DllImport("Kernel32.dll")] private static extern uint LoadLibrary(string libName);

		public GODXboxObject()
		{
			if (!libLoaded)
			{
				String xdk = Environment.GetEnvironmentVariable("xedk");
				String path = xdk + @"\bin\win32\xbdm.dll";

				// Loading by full path first lets the bare name in the DllImport attributes
				// resolve to this already loaded module.
				LoadLibrary(path);
			}

			name = "";
		}

        /// <summary>
        /// Sets the console name through the library, registering it only when Register is true; on
        /// failure an error message is shown but the object is still constructed.
        /// </summary>
        public GODXboxObject(string XboxName, bool Register)
        {
			if (!libLoaded)
			{
				String xdk = Environment.GetEnvironmentVariable("xedk");
				String path = xdk + @"\bin\win32\xbdm.dll";

				LoadLibrary(path);
			}

            name = XboxName;
            uint retval = 0;

            if( Register == true )
                retval = DmSetXboxName(name);
            else
                retval = DmSetXboxNameNoRegister(name);

			if(!SUCCEEDED(retval))
				mainView.ErrorMessage("Could not set Xbox Name", "Error");
        }
                

        
        public unsafe bool Connect()
        {
	        uint xmnRet;

	        StringBuilder stringBuilder = new StringBuilder(256, 1024);
	        uint nameLen = 256;

	        // First, determine if there is any Xbox at all available
	        xmnRet = DmGetNameOfXbox(stringBuilder, ref nameLen, 1);

			// Open a connection to the Xbox
			xmnRet = DmOpenConnection(ref pConnection);
			if( !SUCCEEDED(xmnRet) )
                return false;

	        // ResponseSize goes in as the buffer capacity and comes back as the reply length; a
	        // nonzero length means text came back, which is echoed to the console output.
	        uint ResponseSize = 256;
   	        StringBuilder Response = new StringBuilder(256, 1024);

	        // Open a connection with the ECP server
			xmnRet = DmSendCommand(pConnection, debugConsoleCommandPrefix + "__connect__", Response, ref ResponseSize);
			if( ResponseSize!=0 )
				Console.Write("Xenon: " + Response + "\n");

			// ecpConnected is set only once both the connection and the handshake command succeed.
			if( !SUCCEEDED(xmnRet) )
                return false;

			ecpConnected = true;
			return true;

        }

		
		/// <summary>
		/// Uses the shared pConnection, so Connect must have succeeded first; returns true when the
		/// low 16 bits of the result are 0.
		/// </summary>
		public unsafe bool SendCommand(string command)
        {
	        uint ResponseSize = 256;
   	        StringBuilder Response = new StringBuilder(256, 1024);
			uint retval = DmSendCommand(pConnection, debugConsoleCommandPrefix + command, Response, ref ResponseSize);

			if( ResponseSize!=0 )
				Console.Write("Xenon: " + Response + "\n");

			if( !SUCCEEDED(retval) )
                return false; 
			return true;
        }
                
                
        
        /// <summary>
        /// Closes only a connection that Connect completed, and returns true in every case.
        /// </summary>
        public unsafe bool Disconnect()
        {
			if(ecpConnected)
			{
				DmCloseConnection(pConnection);
				pConnection = null;
				ecpConnected = false;
			}
            return true; 
        }
		
		public bool MakeDir(string dir)
		{
			string slash = @"\";

			char[] separators = slash.ToCharArray();
			string[] parts = null;
         
			// A trailing backslash makes Split end with an empty part, which the loop skips. For
			// example, e:\a\b becomes e:\a\b\ and splits into e:, a, b and an empty part. The loop
			// then builds the path in parts[0], creating e:\a and then e:\a\b. An empty dir throws
			// here, because dir.Length-1 is -1.
			if (dir[dir.Length-1] != '\\')
				dir = dir + '\\';

			parts = dir.Split(separators);

			for ( Int16 index = 1; index < parts.Length-1; ++index)
			{
				parts[0] += (slash + parts[index]);

				uint retval = DmMkdir(parts[0]);
				if( !SUCCEEDED(retval) )
				{
					// A directory that already exists counts as success, so an existing tree can
					// be reused; any other error stops with false.
					if( (retval & 0xFFFF) != (uint)XBDMERR.ALREADYEXISTS )
						return false;
				}
			}
			return true;
		}
		public bool CopyFile(string Src, string Dst, bool ForceOverwrite)
		{
			DM_FILE_ATTRIBUTES pDmFileAttrib = new DM_FILE_ATTRIBUTES();

			// Did the file exist before this copy? If so, was it read only?
			uint LastError = 0;
			// With ForceOverwrite the destination's attributes are replaced by a fixed value
			// before the transfer; the results of these two calls don't decide the outcome, since
			// the send reassigns LastError.
			if( ForceOverwrite )
			{
				LastError = DmGetFileAttributes(Dst, ref pDmFileAttrib);
				pDmFileAttrib.Attributes = 128;
				LastError = DmSetFileAttributes(Dst, ref pDmFileAttrib);
			}

			// Do the file transfer
			LastError = DmSendFileA(Src,Dst);

			// On failure, the parent folder of Dst is created and the send is tried once more. Dst
			// must contain a backslash, because Substring with a length of -1 throws.
			if( !SUCCEEDED(LastError) )
			{
				// Copying the file failed, so make the directory that the file is suppose to go in and retry

				String dir = Dst.Substring(0,Dst.LastIndexOf('\\') ); 

				this.MakeDir(dir);
				LastError = DmSendFileA(Src,Dst);
				
				// There is still a problem with sending the file, so return false as it failed
				if( !SUCCEEDED(LastError) )
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Returns the number of files copied, counting subfolders recursively, or 0 at the first
		/// failure; an empty source tree also returns 0. The destination tree is built the same way
		/// MakeDir builds it, and every file is copied with ForceOverwrite.
		/// </summary>
		public short CopyDirectory(string Src, string Dest)
		{
			short NumFilesCopied = 0;
			uint LastError = 0;
   

			// Set some vars for the MakeDir function
			string slash = @"\";
			char[] separators = slash.ToCharArray();
			string[] parts = null;
			

			// Make the destinations directory tree if it doesn't already exist
			if (Dest[Dest.Length-1] != '\\')
				Dest = Dest + '\\';
			parts = Dest.Split(separators);
			for ( Int16 index = 1; index < parts.Length-1; ++index)
			{
				parts[0] += (slash + parts[index]);

				LastError = DmMkdir(parts[0]);
				if( !SUCCEEDED(LastError) )
				{
					if( (LastError & 0xFFFF) != (uint)XBDMERR.ALREADYEXISTS )
						return 0;
				}
			}
                
         
			// Get a list of the files and directories in the source dir
			string[]names = System.IO.Directory.GetFileSystemEntries(Src);
			
			// Go through the list and either copy the files, or recursively call this function again
			foreach ( string entry in names )
			{
				// Is this a directory, and do we need to recurse into sub folders?
				if( System.IO.Directory.Exists(entry) )
				{
					short SubFilesCopied = this.CopyDirectory(entry, Dest + System.IO.Path.GetFileName(entry));
					// A subfolder that copied nothing counts as a failure only if it holds files
					// somewhere below it, so empty folders don't stop the copy.
					if( SubFilesCopied == 0 && System.IO.Directory.GetFiles(entry, "*", System.IO.SearchOption.AllDirectories).Length != 0 )
						return 0;
					NumFilesCopied += SubFilesCopied;
					continue;
				}
				if(this.CopyFile(entry,Dest + System.IO.Path.GetFileName(entry),true))
				{
					NumFilesCopied++;
					continue;
				}
				return 0;
			}
			return NumFilesCopied;
	}
		
		public void DeleteDirectory(string Src)
		{
	        // The second argument marks Src as a directory; the call's result isn't returned to
	        // the caller.
	        uint LastError = DmDeleteFile(Src,true);
		}

        /// <summary>
        /// Setting Name applies it through the library without registering it, and the result isn't
        /// checked.
        /// </summary>
        public string Name
        {
                get { return name; }
                set {
                        name = value;
                        DmSetXboxNameNoRegister(name);
                        }
        }

        public void Reboot()
        {
                DmReboot((uint)XBDMREBOOT.DMBOOT_WARM);
        }


        public void Capture(string FileName)
        {
                DmScreenShot(FileName);
        }


        public bool RunTitle( string dir, string filename, string cmdLine)
        {
			// Order matters: reboot with the STOP flag, set the title, then call DmGo. A failure
			// in either of the first two steps returns false, while DmGo's result isn't checked.
			uint retVal = DmReboot((uint)(XBDMREBOOT.DMBOOT_WARM | XBDMREBOOT.DMBOOT_STOP));
			if( !SUCCEEDED(retVal) )
				return false;

			retVal = DmSetTitle(dir, filename, cmdLine);
			if( !SUCCEEDED(retVal) )
				return false;

			DmGo();
			return true;            
		}

		/// <summary>
		/// Success means the low 16 bits are 0. A result of 0x0000000A has low word 10, so it fails
		/// here, and MakeDir then matches it as XBDMERR.ALREADYEXISTS.
		/// </summary>
		public bool SUCCEEDED(uint ReturnCode)
		{
			// Borrowed from winerror.h
			if( ((ReturnCode) & 0xFFFF) == 0 )
				return true;

			return false;
		}
                
	};
}
