using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace LannoDor
{
    /// <summary>
    /// Every use of this class is a compile error, so none of this code can be called from
    /// elsewhere in the program.
    /// </summary>
    [Obsolete("AFASDF", true)]
    public class ImageManager
	{
        /// <summary>
        /// A static instance of the ImageManager class.
        /// </summary>
        public static ImageManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// A static instance of the ImageManager class.
        /// </summary>
        static ImageManager instance = new ImageManager();
        /// <summary>
        /// An Array of images supported.
        /// </summary>
        static readonly string[] formats = new string[] { ".bmp", ".ico", ".png" };

        /// <summary>
        /// The ImageList that is created when the instance was created.
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return imageList;
            }
        }
		private ImageList imageList = new ImageList();
		/// <summary>
        /// A Hashtable that maps simplified image names to the
        /// indexes of their loaded images in ImageList.
        /// </summary>
		private Hashtable imageTable = new Hashtable();

		public ImageManager()
		{
            // Set the depth before any image is added, so that 32-bit pixels with alpha are kept
            // and the raw copy in AddImage matches the format.
            imageList.ColorDepth = ColorDepth.Depth32Bit;
		}

        /// <summary>
        /// Allows a loaded image to be recalled by name.
        /// </summary>
        /// <param name="name">An image's name.</param>
        /// <returns>If the image could be loaded returns the image held
        /// in the ImageList, otherwise null.</returns>
        public Image GetImage(string name)
        {
			// The lookup and the load both happen under the same lock, so one name cannot be
			// loaded twice into the list by two threads at once.
			lock ( imageList )
			{
				int index = GetImageIndex(name);
				// GetImageIndex returns -1 when the image could not be loaded, and in that case
				// this method returns null.
				if ( index > -1 )
				{
					return imageList.Images[index];
				}
			}
			return null;
		}

		public int GetImageIndex(string name)
		{
			try
			{

				lock( imageList )
				{
					//Get the name, as well as the filename
					string filename = name;
					// The cache key is trimmed and lower-cased, so " Away.png" and "away.png"
					// share one slot, but the untrimmed name is the one passed to the theme.
					string simplifiedName = filename.Trim().ToLower();
					//If it's already loaded no need to read anything.
					if ( imageTable.Contains(simplifiedName) )
					{
						return (int)imageTable[simplifiedName];
					}
				
					string resourceFilename = MainForm.Instance.Profile.Theme.GetResourceFilename(filename);
					// Load the image
					Image loadedImage = Image.FromFile(resourceFilename, false);
					// Every image is drawn onto a 16x16 bitmap whatever its source size, so a
					// 32x32 icon ends up at half scale.
					Bitmap oBitmap = new Bitmap(16, 16);
					using(Graphics oGraphic = Graphics.FromImage(oBitmap)) 
					{
						oGraphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic ;
						oGraphic.DrawImage(loadedImage, 0, 0, oBitmap.Width, oBitmap.Height);
					}
					loadedImage.Dispose();
					// Add it to the image list
					AddImage(ImageList, oBitmap);
				
					// The index is taken from the list count, which is only valid because the
					// image was just appended while the lock is held.
					int pos = imageList.Images.Count - 1;
					// Add it to the table of loaded images, if a request is made
					// to load/get this image then the same image will be passed
					// back without reloading it.
					imageTable[simplifiedName] = pos;
					return pos;
				}
			}
			catch (FileNotFoundException)
			{
				// A failed load is not cached, so each later request for the same name tries to
				// read the file again.
				Trace.WriteLine("Image "+ name +" is missing");
			}
			catch (Exception e)
			{
				Trace.WriteLine("Cannot load image: "+name);
				Trace.WriteLine("GetImageIndex:Exception: "+ e.ToString());
			}
			return -1;
		}

        public int this[string filename]
        {
            get
            {
                return GetImageIndex(filename);
            }
        }

        /// <summary>
        /// Adds the specified image to the given image list.
        /// </summary>
        /// <param name="il">The image list to add the image to.</param>
        /// <param name="image">The image you wish to add.</param>
        private unsafe void AddImage(ImageList il, Bitmap image)
        {
            // Force the addition of the image
            il.Images.Add(image);

            // Prepare the existing and new images for copying
            Bitmap destinationBitmap = (Bitmap)il.Images[il.Images.Count - 1];

            Rectangle imageRectangle = new Rectangle(new Point(0, 0), image.Size);

            // Both lock calls use the source's pixel format, so the copy below reads and writes in
            // the same layout.
            BitmapData imageSource = image.LockBits(imageRectangle, System.Drawing.Imaging.ImageLockMode.ReadOnly, image.PixelFormat);
            BitmapData imageDest = destinationBitmap.LockBits(imageRectangle, System.Drawing.Imaging.ImageLockMode.WriteOnly, image.PixelFormat);

            try
            {
                // Get the pointers to the pixel data
                int* sourcePtr = (int*)imageSource.Scan0.ToPointer();
                int* destPtr = (int*)imageDest.Scan0.ToPointer();

                // Create each pixel
                for (int y = 0; y < destinationBitmap.Height; y++)
                {
                    for (int x = 0; x < destinationBitmap.Width; x++)
                    {
                        // Each pixel is copied as one int, which assumes 4 bytes per pixel; a
                        // 16x16 Bitmap built from a size alone is 32bpp ARGB.
                        destPtr[x] = sourcePtr[x];
                    }
                    // The stride is in bytes, so a shift right by 2 turns it into a step in ints;
                    // for example, a stride of 64 advances 16 pixels per row.
                    sourcePtr += (imageSource.Stride >> 2);
                    destPtr += (imageDest.Stride >> 2);
                }
            }
            finally
            {
                // Unlock the bitmaps
                destinationBitmap.UnlockBits(imageDest);
                image.UnlockBits(imageSource);
            }

        }

	}
}
