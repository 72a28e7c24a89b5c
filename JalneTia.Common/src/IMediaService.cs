/*
 * Takes a photo or video, or picks a library photo, passing a string and bytes to a callback; it
 * also checks whether an image exists.
 */
using System;

namespace JalneTia
{
	public interface IMediaService
	{
		void TakePhoto(Action<string, byte[]> callback);

		void TakeVideo(Action<string, byte[]> callback);

		void PickPhotoFromLibrary(Action<string, byte[]> callback);

		bool DoesImageExist(string image);
	}
}
