#region Using Statements
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion
namespace RotorMania
{
	/// <summary>
	/// A utility class that IO operations (kind of used
	/// to offload functionality from GameService)
	/// </summary>
	public sealed class StorageProxy
	{
		/// <summary>
		/// Every file name gets the user prefix from GetUserFileName, so each profile has its own
		/// files in the one container.
		/// </summary>
		static readonly string AwardsFile = "awards.xml";
		static readonly string HiscoreFile = "hiscore.xml";
		static readonly string RotorFile = "rotor.xml";
		static readonly string OptionsFile = "options.xml";

		/// <summary>
		/// this is used to reset the ThreadSafe operation of showing the 
		/// state device selector ONLY once until it is invalidated again 
		/// (look for "storageDevice = null")
		/// </summary>
		static volatile bool showed = false; //keeps track if the storage selector has been shown

		static object sync = new object();


		/// <summary>
		/// Notifies that this object is completely initialized
		/// (SHOULD not contain any elements since this is used
		/// on a totally seperate thread!)
		/// </summary>
		public delegate void Intialized();


		/// <summary>
		/// Fires when the object is initialized (SHOULD not contain
		/// anything since this is used in a seperate thread!)
		/// </summary>
		public static event Intialized InitializedEvent;


		/// <summary>
		/// The current storage device
		/// </summary>
		static volatile StorageDevice device;


		/// <summary>
		/// The name of the storage space
		/// </summary>
		static readonly string StorageName = "RotorMania";


		/// <summary>
		/// The maximum user save slots
		/// </summary>
		public readonly static int MaxSlots = 10;


		/// <summary>
		/// Whether or not the storage device is
		/// initialized
		/// </summary>
		public static bool Initialized
		{
			get
			{
				//if it was intialized and it is no longer "connected"
				if (device != null && !device.IsConnected)
				{
					device = null;  //remove object
					showed = false; //flag to allow another initialization
				}
				//otherwise return a valid state (aka the device variable is not null AND connected)
				return device != null && device.IsConnected;
			}
		}


		/// <summary>
		/// Intalizes the device (if necessary)
		/// </summary>
		public static void Initialize()
		{
			// The selector cannot open while the Guide is already up, and it is not opened again
			// while a request is pending.
			if (!Guide.IsVisible && !showed)
			{
				if (device == null || !device.IsConnected)
				{
					try
					{
						// This is asynchronous: device is set later, in the callback, possibly on
						// another thread, so the flag is raised before the callback can clear it.
						showed = true;
						Guide.BeginShowStorageDeviceSelector(StorageDeviceSelectorCallback, null);
					}
					catch
					{
						// If the Guide refuses the call, both flags are cleared so a later update
						// can try again.
						device = null;
						showed = false;
					}
				}
			}
		}


		/// <summary>
		/// Fires the initialized event
		/// </summary>
		private static void FireEvent()
		{
			if (InitializedEvent != null)
			{
				InitializedEvent.Invoke();
			}
		}


		/// <summary>
		/// Callback of Guide.BeginShowStorageDeviceSelector
		/// </summary>
		/// <param name="result"></param>
		private static void StorageDeviceSelectorCallback(IAsyncResult result)
		{
			if (result != null && result.IsCompleted)
			{
				// EndShowStorageDeviceSelector can return null when the user cancels; the
				// selector may then be shown again.
				device = Guide.EndShowStorageDeviceSelector(result);
				showed = device != null;
				// Handlers run on the callback's thread.
				FireEvent();
			}
			else
			{
				device = null;
				showed = false;
			}
		}


		/// <summary>
		/// Gets a name that associates the user with a given file
		/// </summary>
		/// <param name="user">The user that will be used</param>
		/// <param name="file">The file to base the user-file contraption off</param>
		/// <returns></returns>
		private static string GetUserFileName(string user, string file)
		{
			// Example: user "Bob" and "options.xml" give "Bob-options.xml".
			return string.Format("{0}-{1}", user, file);
		}


		/// <summary>
		/// Saves a game file.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="fileName"></param>
		private static void Save(object obj, string fileName)
		{
			// With no device the save is dropped without any error.
			if (device != null)
			{
				//Open a storage container.
				StorageContainer container = device.OpenContainer(StorageName);

				//Create a filename for the save file.
				string filename = Path.Combine(container.Path, fileName);

				//Create the file.
				using (container)
				using (FileStream stream = File.Create(filename))
				{
					try
					{
						//Convert the object to XML data and put it in the stream.
						XmlSerializer serializer = new XmlSerializer(obj.GetType());
						serializer.Serialize(stream, obj);
					}
					finally
					{
						//close the stream
						stream.Close();

						//Dispose the container, to commit changes.
						container.Dispose();
					}
				}
			}
		}


		/// <summary>
		/// Loads a given game file
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		private static object Load(string fileName, Type type)
		{
			// Null means no device, no file, or an unreadable file; callers treat all three as
			// "use defaults".
			object obj = null;

			if (device != null)
			{
				//we use try/catch fails, because we don't want to 
				//annoy the user if they don't have hiscore.xml on startup!
				//(it should be self-generated if hiscore.xml does not exist)
				try
				{
					//Open a storage container.
					using (StorageContainer container = device.OpenContainer(StorageName))
					{
						//Create a filename for the save file.
						string filename = Path.Combine(container.Path, fileName);

						//Check to see whether the save exists.
						if (File.Exists(filename))
						{

							//Open the file.
							using (FileStream stream = File.OpenRead(filename))
							{
								try
								{
									//Read the data from the stream.
									XmlSerializer serializer = new XmlSerializer(type);
									// A corrupt or mismatched file is ignored here, leaving obj
									// null.
									obj = serializer.Deserialize(stream);
								}
								catch
								{
								}
								finally
								{
									//Close the file.
									stream.Close();
								}
							}
						}
					}
				}
				catch
				{
				}
			}

			return obj;
		}


		/// <summary>
		/// Loads the awards object
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		public static Awards LoadAwards(string user)
		{
			//create the default awards object (for deserialization)
			Awards awards = Awards.Instance;

			//try and deserialize it from file
			object obj = Load(GetUserFileName(user, AwardsFile), typeof(Awards));

			//if it successfully loads from file, store the loaded version
			if (obj != null)
			{
				// The loaded object replaces the shared instance, so later code sees the saved
				// awards.
				awards = obj as Awards;
				Awards.Instance = awards;
			}

			return awards;
		}


		/// <summary>
		/// Saves the awards object to file
		/// </summary>
		/// <param name="awards"></param>
		/// <param name="user"></param>
		public static void SaveAwards(Awards awards, string user)
		{
			Save(awards, GetUserFileName(user, AwardsFile));
		}


		/// <summary>
		/// Loads a game
		/// </summary>
		/// <param name="user">Name of the user</param>
		/// <param name="content"></param>
		/// <returns></returns>
		public static GameSave LoadGame(string user, ContentManager content)
		{
			//loads back the object from file
			GameSave save = Load(GetUserFileName(user, RotorFile), typeof(GameSave)) as GameSave;

			//save was succesfully loaded
			if (save != null)
			{
				//we have to reinit this because the arrays are left empty (xml shizzle)
				save.rotor.Init();

				//we have to load the stupid models back again
				//(clearly the models don't serialize very well)
				//we have to do this because of the problems of
				//passing reference that aren't valid (have to be
				//output properly as our main model)
				foreach (Silo silo in save.rotor.silos)
				{
					foreach (Plate.Slot slot in silo.slots)
					{
						// Models are not serialized and must be loaded again from content.
						slot.obj.model = content.Load<Model>("Meshes\\cylinder");
					}
				}

				int i = 0;
				foreach (Plate plate in save.rotor.plates)
				{
					// Every plate but the last gets the normal blade mesh; the last index,
					// MaxPlates - 1, gets the slider blade.
					string path = i < Constants.MaxPlates - 1 ? "Meshes\\blade" : "Meshes\\slider-blade";
					plate.model = content.Load<Model>(path);
					i++;
				}
			}

			return save;
		}


		/// <summary>
		/// Saves the game
		/// </summary>
		/// <param name="save"></param>
		/// <param name="user"></param>
		public static void SaveGame(GameSave save, string user)
		{
			Save(save, GetUserFileName(user, RotorFile));
		}


		/// <summary>
		/// Loads an options file
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		public static OptionsSave LoadOptions(string user)
		{
			// The result is null when there is no stored options file; the caller keeps the
			// current values then.
			return Load(GetUserFileName(user, OptionsFile), typeof(OptionsSave)) as OptionsSave;
		}


		/// <summary>
		/// Saves the options game
		/// </summary>
		/// <param name="options"></param>
		/// <param name="user"></param>
		public static void SaveOptions(OptionsSave options, string user)
		{
			Save(options, GetUserFileName(user, OptionsFile));
		}


		/// <summary>
		/// Saves the hiscore chart
		/// </summary>
		/// <param name="hiScore"></param>
		/// <param name="user"></param>
		internal static void SaveHiscore(HiScore hiScore, string user)
		{
			Save(hiScore, GetUserFileName(user, HiscoreFile));
		}


		/// <summary>
		/// Loads the hiscore chart
		/// </summary>
		/// <returns></returns>
		public static HiScore LoadHiscore(string user)
		{
			//create the default hiscore object (for deserialization)
			HiScore hiscore = HiScore.Instance;

			//try and deserialize it from file
			object obj = Load(GetUserFileName(user, HiscoreFile), typeof(HiScore));

			//if it successfully loads from file, store the loaded version
			if (obj != null)
			{
				// A loaded chart replaces the shared instance; with no file the current instance
				// is returned as it is.
				hiscore = (HiScore)obj;
				HiScore.Instance = hiscore;
			}

			return hiscore;
		}
	}
}
