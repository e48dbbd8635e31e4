/*
 * Wraps one Direct3D texture together with its source file, sampler states, alpha settings and
 * descriptive text, and keeps loaded nodes in a static list keyed by texture id. The constructor
 * only sets defaults and creates the list; a node enters TextureList only when an AddTexture
 * overload runs, and that replaces any node already under the same id. Both overloads first try
 * the path against the current directory, then against the enginetextures folder under
 * mainView.BaseDirectory, and pick the loader from the texture type. Update disposes the texture
 * and reloads it from the remembered source, and SetSamplerState pushes the stored sampler states
 * to a chosen stage.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL {
    public class XmlTextureNode : IRefCounted {
        /// <summary>
        /// Unlike the camera and light lists, a later node loaded under the same id replaces the
        /// earlier one.
        /// </summary>
        public static SortedList TextureList = null; //even if you leave this list alone, it still does get filled up, so leave it alone!
        private BaseTexture           D3DTexture;           //actually the d3d texture
        private string                TextureId;            //pk key
        private string                SourceFilename;       //the filename from which to retrieve the texture
        /// <summary>
        /// Keyed by state name, so each state appears only once and states are applied in sorted
        /// name order.
        /// </summary>
        private SortedList            TextureSamplerStates; //the sampler states while this texture in use
        private string                Comment;              //comment, textures should be commented
        private string                DesiredSize;          //diagnostics stuff
        /// <summary>
        /// Width and height start at -1 and change only through their properties; nothing in this
        /// class copies the loaded texture's size into them.
        /// </summary>
        private int                   Width = -1;           //the actual width -- (not part of xml files)
        private int                   Height = -1;          //the actual height -- (not part of xml files)
        private int                   BumpHeight = 100;     //the bump height -- (not part of xml files)

        private string                AlphaSourceFilename;  //part of the filename of the texture, filename of the main texture is "basefilename_alphafilename.tga"
        private bool                  UseAlphaChannel = false; //part of the filename
        private Color                 TransparentColor = Color.Black; //part of the filename

        private XmlTextureType        TextureType; //not part of the texture's XML file, just part of the file name (TX1, TX2, TXC, TX3, etc...)

        public XmlTextureNode( string textureId ) {
            //initializae member variables
            D3DTexture = null;
            TextureId        = textureId;
            RefCount         = 1;
            TextureType      = XmlTextureType.Texture2D; //default to 2d
            TextureSamplerStates = new SortedList();
            Comment          = "No Comment for this texture";
            DesiredSize      = "Default Size";
            if ( TextureList == null )
                TextureList = new SortedList();
        }
        /// <summary>
        /// Turns on the alpha channel and picks the transparent color from the first character of
        /// alphaColor: a leading 0 gives black, while any other first character, or an empty
        /// string, gives white. A null alphaColor throws on the Length check.
        /// </summary>
        public void AddAlpha( string alphaFile, string alphaColor ) {
            UseAlphaChannel         = true;
            AlphaSourceFilename     = alphaFile;

            if ( alphaColor.Length != 0 && alphaColor[0] == '0' )
                TransparentColor = Color.Black;
            else
                TransparentColor = Color.White;
        }
        /// <summary>
        /// Loads the texture named by a TextureNode and records its sampler states. If the file is
        /// not found in the current directory but is found in enginetextures, texture.Filename is
        /// rewritten to an absolute path, which changes the caller's node too. If neither location
        /// has the file, D3DTexture and TextureType keep their previous values, yet the filename is
        /// still recorded and the node is still listed.
        /// </summary>
        public void AddTexture( TextureNode texture, XmlTextureType textureType ) {
            if ( texture.Filename != null ) {
                if ( System.IO.File. Exists( texture.Filename ) ) {
                    // Texture1D and Texture2D both load through FromFile, cube maps through
                    // FromCubeFile and volumes through FromVolumeFile; any other type value loads
                    // nothing.
                    switch ( textureType ) {
                        case XmlTextureType.Texture1D: {
                            TextureType = XmlTextureType.Texture1D;
                            D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice, texture.Filename );
                            break;
                        }
                        case XmlTextureType.Texture2D: {
                            TextureType = XmlTextureType.Texture2D;
                            D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice,  texture.Filename  );
                            break;
                        }
                        case XmlTextureType.TextureCube: {
                            TextureType = XmlTextureType.TextureCube;
                            D3DTexture = TextureLoader.FromCubeFile( DXWindow.d3dDevice, texture.Filename );
                            break;
                        }
                        case XmlTextureType.Texture3D: {
                            TextureType = XmlTextureType.Texture3D;
                            D3DTexture = TextureLoader.FromVolumeFile( DXWindow.d3dDevice, texture.Filename );
                            break;
                        }
                    }
                } else {
                    //texture doesn't exist, maybe it is in the enginetextures folder!
                    string oldFolder = System.IO.Directory.GetCurrentDirectory();
                    // This changes the process-wide current directory, against which File.Exists
                    // and the loader resolve relative names. The original directory is restored
                    // below.
                    System.IO.Directory.SetCurrentDirectory( mainView.BaseDirectory + @"\enginetextures" );

                    if ( System.IO.File.Exists( texture.Filename ) ) {
                        switch ( textureType ) {
                            case XmlTextureType.Texture1D: {
                                TextureType = XmlTextureType.Texture1D;
                                D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice, texture.Filename );
                                break;
                            }
                            case XmlTextureType.Texture2D: {
                                TextureType = XmlTextureType.Texture2D;
                                D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice,  texture.Filename  );
                                break;
                            }
                            case XmlTextureType.TextureCube: {
                                TextureType = XmlTextureType.TextureCube;
                                D3DTexture = TextureLoader.FromCubeFile( DXWindow.d3dDevice, texture.Filename );
                                break;
                            }
                            case XmlTextureType.Texture3D: {
                                TextureType = XmlTextureType.Texture3D;
                                D3DTexture = TextureLoader.FromVolumeFile( DXWindow.d3dDevice, texture.Filename );
                                break;
                            }
                        }
                        // This runs while the current directory is still enginetextures, so the
                        // stored name becomes an absolute path into that folder and can still be
                        // found after the directory is restored.
                        texture.Filename = System.IO.Directory.GetCurrentDirectory() + @"\" + texture.Filename;
                    }

                    System.IO.Directory.SetCurrentDirectory(oldFolder);
                }
            }
            // Recorded even when nothing was loaded, including null, so a later Update retries
            // this same path.
            SourceFilename = texture.Filename;

            // Each entry replaces a stored state of the same name, so when the node lists a name
            // twice the later value wins. Stored states that are not named here are kept.
            foreach ( SamplerStateNode thisNode in texture.samplerState ) {
                if ( TextureSamplerStates.Contains( thisNode.name ) )
                    TextureSamplerStates.Remove( thisNode.name );

                SamplerState ss = new SamplerState( thisNode.name, thisNode.value );
                TextureSamplerStates.Add( thisNode.name, ss );
            }
            // Remove followed by Add replaces the entry, so the node that loaded last under an id
            // is the one listed.
            if ( TextureList.Contains( textureId ) )
                TextureList.Remove(textureId);
            TextureList.Add( textureId, this );
        }
        /// <summary>
        /// Performs the same search and load as the TextureNode overload, for a bare filename.
        /// Sampler states are left untouched, and a path rewritten by the fallback is kept only in
        /// SourceFilename.
        /// </summary>
        public void AddTexture( string filename, XmlTextureType textureType ) {
            //don't have to do anything with samplerstates, they get hammered on request!
            if ( filename != null ) {
                if ( System.IO.File. Exists( filename ) ) {
                    switch ( textureType ) {
                        case XmlTextureType.Texture1D: {
                            TextureType = XmlTextureType.Texture1D;
                            D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice, filename );
                            break;
                        }
                        case XmlTextureType.Texture2D: {
                            TextureType = XmlTextureType.Texture2D;
                            D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice,  filename  );
                            break;
                        }
                        case XmlTextureType.TextureCube: {
                            TextureType = XmlTextureType.TextureCube;
                            D3DTexture = TextureLoader.FromCubeFile( DXWindow.d3dDevice, filename );
                            break;
                        }
                        case XmlTextureType.Texture3D: {
                            TextureType = XmlTextureType.Texture3D;
                            D3DTexture = TextureLoader.FromVolumeFile( DXWindow.d3dDevice, filename );
                            break;
                        }
                    }
                } else {
                    //texture doesn't exist, maybe it is in the enginetextures folder!
                    string oldFolder = System.IO.Directory.GetCurrentDirectory();
                    System.IO.Directory.SetCurrentDirectory(mainView.BaseDirectory + @"\enginetextures");

                    if ( System.IO.File.Exists( filename ) ) {
                        switch ( textureType ) {
                            case XmlTextureType.Texture1D: {
                                TextureType = XmlTextureType.Texture1D;
                                D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice, filename );
                                break;
                            }
                            case XmlTextureType.Texture2D: {
                                TextureType = XmlTextureType.Texture2D;
                                D3DTexture = TextureLoader.FromFile( DXWindow.d3dDevice,  filename  );
                                break;
                            }
                            case XmlTextureType.TextureCube: {
                                TextureType = XmlTextureType.TextureCube;
                                D3DTexture = TextureLoader.FromCubeFile( DXWindow.d3dDevice, filename );
                                break;
                            }
                            case XmlTextureType.Texture3D: {
                                TextureType = XmlTextureType.Texture3D;
                                D3DTexture = TextureLoader.FromVolumeFile( DXWindow.d3dDevice, filename );
                                break;
                            }
                        }
                        filename = System.IO.Directory.GetCurrentDirectory() + @"\" + filename;
                    }

                    System.IO.Directory.SetCurrentDirectory( oldFolder );
                }
            }
            SourceFilename = filename;
            if ( TextureList.Contains( textureId ) )
                TextureList.Remove(textureId);
            TextureList.Add( textureId, this );
        }
        /// <summary>
        /// Replaces any stored state with the same name, so calling this twice with one name keeps
        /// only the second value.
        /// </summary>
        public void AddSamplerState( string state, string value ) {
            if ( TextureSamplerStates.Contains( state ) )
                TextureSamplerStates.Remove( state );

            SamplerState ss = new SamplerState(state, value);
            TextureSamplerStates.Add( state, ss );
        }
        /// <summary>
        /// The current texture is disposed before the reload is attempted, so the old resource is
        /// freed even when no reload happens. If SourceFilename is null or does not exist relative
        /// to the current directory, the node is left with no texture; the enginetextures fallback
        /// is never reached from here.
        /// </summary>
        public void Update() {
            //need to reload the texture because the user probably only changed material's color's
            if ( D3DTexture != null )
                D3DTexture.Dispose();
            D3DTexture = null;

            if ( SourceFilename != null && System.IO.File.Exists(SourceFilename) )
                AddTexture( SourceFilename, TextureType );
        }
        /// <summary>
        /// Applies each stored state to the given sampler stage in ascending name order, the order
        /// in which SortedList enumerates; with no stored states, nothing is set.
        /// </summary>
        public void SetSamplerState( int samplerStage ) {
            foreach (System.Collections.DictionaryEntry curEntry in TextureSamplerStates)
            {
                SamplerState theNode = (SamplerState)curEntry.Value;
                theNode.SetSamplerState(samplerStage);
            }           
        }


        #region "Properties"
        public string textureId { get { return TextureId; } }
        /// <summary>
        /// The setter stores the reference without disposing the previous texture; only Update
        /// disposes the old one.
        /// </summary>
        public BaseTexture d3dTexture { 
            get { return D3DTexture; }
            set { D3DTexture = value; }
        }
        public string source {
            get { return SourceFilename; }
            set { SourceFilename = value; }
        }

        public bool useAlpha {
            get { return UseAlphaChannel; }
            set { UseAlphaChannel = value; }
        }

        public Color transparentColor {
            get { return TransparentColor; }
            set { TransparentColor = value; }
        }

        public string alphaSource {
            get { return AlphaSourceFilename; }
            set { AlphaSourceFilename = value; }
        }

        /// <summary>
        /// Returns the live list, so changes made through it also change what SetSamplerState
        /// applies.
        /// </summary>
        public SortedList samplerState {
            get { return TextureSamplerStates; }
        }

        public string comment {
            get { return Comment; }
            set { Comment = value; }
        }

        public string desiredSize {
            // Read-only, and this class only ever sets it to its constructor default.
            get { return DesiredSize; }
        }

        public int width {
            get { return Width; }
            set { Width = value; }
        }

        public int height {
            get { return Height; }
            set { Height = value; }
        }

        public int bumpHeight {
            get { return BumpHeight; }
            set { BumpHeight = value; }
        }

        public XmlTextureType textureType {
            // Read-only. It changes only when an AddTexture overload finds the file and the type
            // matches a switch case; otherwise it stays Texture2D or the type that was last
            // loaded.
            get { return TextureType; }
        }
        #endregion // Properties
    }
}
