#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EvriVia.Graphics;
using EvriVia.Helpers;
#endregion

namespace EvriVia.Menu
{
	/// <summary>
	/// Keeps the screen stack; the last entry in screens is the topmost. Update walks it top-down
	/// and Draw walks it bottom-up, so the top screen gets input first and is drawn last.
	/// </summary>
	public class ScreenManager : DrawableGameComponent
	{
		#region Fields

		/// <summary>
		/// This is the master list, guarded by listLockObject. screensToUpdate is a per-frame
		/// working copy guarded by updateLockObject, so RemoveScreen can drop a screen from it in
		/// the middle of an update.
		/// </summary>
		List<GameScreen> screens = new List<GameScreen>();
		List<GameScreen> screensToUpdate = new List<GameScreen>();

		InputState input = new InputState();

		SpriteBatch spriteBatch;
		Texture2D blankTexture;

		bool isInitialized;
		bool traceEnabled;
		/// <summary>
		/// Update takes updateLockObject and then listLockObject. Any code that holds both must
		/// take them in that order.
		/// </summary>
		readonly object updateLockObject = new object();
		readonly object listLockObject = new object();
		/// <summary>
		/// When true, UnloadContent runs from the top screen down instead of from the bottom up.
		/// </summary>
		bool unloadScreensBackward = false;

		public bool UnloadScreensBackward
		{
			get { return unloadScreensBackward; }
			set { unloadScreensBackward = value; }
		}

		#endregion

		#region Properties


		/// <summary>
		/// A default SpriteBatch shared by all the screens. This saves
		/// each screen having to bother creating their own local instance.
		/// </summary>
		public SpriteBatch SpriteBatch
		{
			get { return spriteBatch; }
		}

		public bool TraceEnabled
		{
			get { return traceEnabled; }
			set { traceEnabled = value; }
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Constructs a new screen manager component.
		/// </summary>
		public ScreenManager(Game game)
			: base(game)
		{
			// we must set EnabledGestures before we can query for them, but
			// we don't assume the game wants to read them.
			TouchPanel.EnabledGestures = GestureType.None;
		}


		/// <summary>
		/// Initializes the screen manager component.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Screens added before this point get their content in LoadContent. Screens added
			// afterwards load it straight away in AddScreen.
			isInitialized = true;
		}


		/// <summary>
		/// Load your graphics content.
		/// </summary>
		protected override void LoadContent()
		{
			// Create a new SpriteBatch, which can be used to draw textures.
			spriteBatch = new SpriteBatch(GraphicsDevice);

			// Create a texture we can use to fade the background of our
			// popup screens.
			blankTexture = CreateTexture.CreateTextureSolidColor(1, 1, Color.Black);

			// Tell each of the screens to load their content.
			lock (listLockObject)
			{
				foreach (GameScreen screen in screens)
				{
					screen.LoadContent(Game.Content);
				}
			}
		}


		/// <summary>
		/// Unload your graphics content.
		/// </summary>
		protected override void UnloadContent()
		{
			// Tell each of the screens to unload their content.
			lock (listLockObject)
			{
				if (UnloadScreensBackward)
				{
					for (int iScreen = screens.Count - 1; iScreen >= 0; iScreen--)
					{
						screens[iScreen].UnloadContent();
					}
				}
				else
				{
					foreach (GameScreen screen in screens)
					{
						screen.UnloadContent();
					}
				}
			}
		}

		public virtual void OnDeactivated()
		{
			// Tell each of the screens that the game was deactivated.
			lock (listLockObject)
			{
				foreach (GameScreen screen in screens)
				{
					screen.OnDeactivated();
				}
			}
		}

		public virtual void OnActivated()
		{
			// Tell each of the screens that the game was activated.
			lock (listLockObject)
			{
				foreach (GameScreen screen in screens)
				{
					screen.OnActivated();
				}
			}
		}

		#endregion

		#region Update and Draw

		public void SetDelay(double delay)
		{
			input.SetDelay(delay);
		}

		public void SetAutoRepeatFrequency(int autoRepeatFrequency)
		{
			input.SetAutoRepeatFrequency(autoRepeatFrequency);
		}

		/// <summary>
		/// Allows each screen to run logic.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			// Read the keyboard and gamepad.
			input.Update();

			lock (updateLockObject)
			{
				// Make a copy of the master screen list, to avoid confusion if
				// the process of updating one screen adds or removes others.
				screensToUpdate.Clear();
				lock (listLockObject)
				{
					foreach (GameScreen screen in screens)
					{
						screensToUpdate.Add(screen);
					}
				}

				// An inactive game window counts as another screen holding focus, so no screen
				// gets input while the game is in the background.
				bool otherScreenHasFocus = !Game.IsActive;
				bool coveredByOtherScreen = false;

				// Loop as long as there are screens waiting to be updated.
				while (screensToUpdate.Count > 0)
				{
					// Pop the topmost screen off the waiting list.
					GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

					screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

					// Update the screen.
					screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

					// Only screens that are transitioning on or active take focus or cover the
					// screens below. Screens transitioning off or hidden let both pass through.
					if (screen.ScreenState == ScreenState.TransitionOn ||
						screen.ScreenState == ScreenState.Active)
					{
						// If this is the first active screen we came across,
						// give it a chance to handle input.
						if (!otherScreenHasFocus)
						{
							// Only the first such screen from the top gets HandleInput in a frame.
							screen.HandleInput(input);

							otherScreenHasFocus = true;
						}

						// If this is an active non-popup, inform any subsequent
						// screens that they are covered by it.
						if (!screen.IsPopup)
						{
							// Popups never set this, so screens under a popup keep updating as
							// uncovered.
							coveredByOtherScreen = true;
						}
					}
				}
			}

			// Print debug trace?
			if (traceEnabled)
				TraceScreens();
		}


		/// <summary>
		/// Prints a list of all the screens, for debugging.
		/// </summary>
		void TraceScreens()
		{
			List<string> screenNames = new List<string>();
			lock (listLockObject)
			{
				foreach (GameScreen screen in screens)
				{
					screenNames.Add(screen.GetType().Name);
				}
			}
		}


		/// <summary>
		/// Tells each screen to draw itself.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// draw every screen that isn't hidden.
			lock (listLockObject)
			{
				foreach (GameScreen screen in screens)
				{
					// Screens that are transitioning off are still drawn; only Hidden screens are
					// skipped.
					if (screen.ScreenState == ScreenState.Hidden)
						continue;

					screen.Draw(spriteBatch);
				}
			}
		}

		/// <summary>
		/// Uses the default purchase message, Vera at height 5, as wide as the safe area.
		/// </summary>
		public GuideWatcher TryToShowMarketplace(PlayerIndex playerIndex, EventHandler<EventArgs> GuideExitHandler)
		{
			float screenWidth = VirtualScreen.Screen.SafeArea.Width;
			return TryToShowMarketplace(playerIndex, STRINGS.PURCHASE_NOT_POSSIBLE_FOR_PLAYER_MESSAGEBOX, eFonts.Vera, 5f, screenWidth, GuideExitHandler);
		}

		public GuideWatcher TryToShowMarketplace(PlayerIndex playerIndex, string szText, eFonts font, float fMessageHeight, float fMaxMessageWidth, EventHandler<EventArgs> GuideExitHandler)
		{
			// Returns a GuideWatcher only when the Marketplace opens. Otherwise it pushes a
			// message box and returns null, and GuideExitHandler is not used, so callers must
			// handle null.
			if (HELPGAMER.CanPlayerPurchase(playerIndex))
			{
				Guide.ShowMarketplace(playerIndex);
				return new GuideWatcher(GuideExitHandler);
			}
			else
			{
				MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(szText, font, new float[] { fMessageHeight }, fMaxMessageWidth);

				AddScreen(confirmExitMessageBox, playerIndex);
			}

			return null;
		}

		#endregion

		#region Public Methods


		/// <summary>
		/// Adds a new screen to the screen manager.
		/// </summary>
		public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
		{
			// Screens added without a device type are marked NonTouch.
			AddScreen(screen, controllingPlayer, InputDeviceType.NonTouch);
		}

		public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer, InputDeviceType createdMethod)
		{
			screen.ControllingPlayer = controllingPlayer;
			screen.ScreenManager = this;
			screen.IsExiting = false;
			screen.SpecifyCreatedInputDeviceType(createdMethod);

			// Before Initialize, LoadContent loads content for every screen already in the list.
			if (isInitialized)
			{
				screen.LoadContent(Game.Content);
			}

			lock (listLockObject)
			{
				// The screen is appended, so it becomes the topmost.
				screens.Add(screen);
			}

			// update the TouchPanel to respond to gestures this screen is interested in
			TouchPanel.EnabledGestures = screen.EnabledGestures;
		}

		/// <summary>
		/// Removes a screen from the screen manager. You should normally
		/// use GameScreen.ExitScreen instead of calling this directly, so
		/// the screen can gradually transition off rather than just being
		/// instantly removed.
		/// </summary>
		public void RemoveScreen(GameScreen screen)
		{
			// Content is unloaded at once, with no transition off.
			if (isInitialized)
			{
				screen.UnloadContent();
			}

			lock (listLockObject)
			{
				screens.Remove(screen);
			}
			lock (updateLockObject)
			{
				// Also dropping the screen from the pending list means a screen removed during
				// Update is not updated later in the same frame.
				screensToUpdate.Remove(screen);
			}

			// if there is a screen still in the manager, update TouchPanel
			// to respond to gestures that screen is interested in.
			if (screens.Count > 0)
			{
				// Gestures go back to the new topmost screen's set. If no screen is left, the last
				// setting stays in force.
				TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
			}
		}

		/// <summary>
		/// Expose an array holding all the screens. We return a copy rather
		/// than the real master list, because screens should only ever be added
		/// or removed using the AddScreen and RemoveScreen methods.
		/// </summary>
		public GameScreen[] GetScreens()
		{
			return screens.ToArray();
		}


		/// <summary>
		/// Helper draws a translucent black fullscreen sprite, used for fading
		/// screens in and out, and for darkening the background behind popups.
		/// </summary>
		public void FadeBackBufferToBlack(int alpha)
		{
			Viewport viewport = GraphicsDevice.Viewport;

			// NonPremultiplied uses the alpha byte directly, so alpha 128 darkens the screen by
			// about half.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			// The byte cast wraps values outside 0–255; for example, 256 becomes 0 and draws
			// nothing.
			spriteBatch.Draw(blankTexture,	new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (int)(byte)alpha));

			spriteBatch.End();
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the state of all the game screens to isolated storage
		/// </summary>
		public void SerializeState()
		{
			// Writes one list of type names, then one state file per serializable screen, numbered
			// from 0 in stack order. Non-serializable screens are skipped in both passes, so name
			// n matches file n.
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			{
				// make sure our directory exists before managing contents
				if (storage.DirectoryExists(SERIALIZE.SAVE_DIRECTORY))
				{
					// first clear the directory of existing state files
					CleanSavedStateDirectory(storage);
				}
				else
				{
					// the directory didn't exist at all, so create it
					storage.CreateDirectory(SERIALIZE.SAVE_DIRECTORY);
				}

				// create the file to store the list of screen factories
				using (IsolatedStorageFileStream stream = storage.CreateFile(SERIALIZE.SCREEN_FACTORY_LIST))
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
					// write the list of screen factory names into the file
					lock (listLockObject)
					{
						foreach (GameScreen screen in screens)
						{
							// The assembly-qualified name lets Type.GetType resolve the type from
							// any loaded assembly when restoring.
							if (screen.IsSerializable)
								writer.Write(screen.GetType().AssemblyQualifiedName);
						}
					}
				}

				// write each screen state into its own file
				int screenNumber = 0;
				lock (listLockObject)
				{
					foreach (GameScreen screen in screens)
					{
						if (screen.IsSerializable)
						{
							// name the file via convention
							string fileName = string.Format(SERIALIZE.SCREEN_STATE_FILE, screenNumber);

							// open the file for writing
							using (IsolatedStorageFileStream stream = storage.CreateFile(fileName))
							{
								screen.Serialize(stream);
							}
							screenNumber++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Restores the state of all the game screens to isolated storage
		/// </summary>
		/// <returns>
		/// True if state was successfully loaded
		/// </returns>
		public bool DeserializeState()
		{
			// Returns true only when every state file opened and deserialized. Any exception
			// clears the save directory and returns false. A missing directory also returns false.
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			{
				// make sure the state directory exists
				if (storage.DirectoryExists(SERIALIZE.SAVE_DIRECTORY))
				{
					try
					{
						// open the factory list file
						if (storage.FileExists(SERIALIZE.SCREEN_FACTORY_LIST))
						{
							using (IsolatedStorageFileStream stream = storage.OpenFile(SERIALIZE.SCREEN_FACTORY_LIST, FileMode.Open, FileAccess.Read))
							using (BinaryReader reader = new BinaryReader(stream))
							{
								// BinaryWriter writes length-prefixed strings, so names are read
								// one at a time until the stream ends.
								while (reader.BaseStream.Position < reader.BaseStream.Length)
								{
									// read the assembly qualified factory name from the file
									string assemblyQualifiedName = reader.ReadString();

									if (string.IsNullOrEmpty(assemblyQualifiedName))
										continue;

									// get the factory type
									Type factoryType = Type.GetType(assemblyQualifiedName);

									// create and add the factory instance to the manager
									GameScreen instance = Activator.CreateInstance(factoryType) as GameScreen;
									// Activator.CreateInstance needs a public parameterless
									// constructor. Every restored screen is given PlayerIndex.One
									// as its controlling player.
									AddScreen(instance, PlayerIndex.One);
								}
							}
						}

						// read each screen state from file
						for (int i = 0; i < screens.Count; i++)
						{
							// create the file name via convention
							string fileName = string.Format(SERIALIZE.SCREEN_STATE_FILE, i);

							// open the file if it exists
							using (IsolatedStorageFileStream stream = storage.OpenFile(fileName, FileMode.Open, FileAccess.Read))
							{
								// FileMode.Open throws if file i is absent, which sends control to
								// the catch block below.
								screens[i].Deserialize(stream);
							}
						}
						return true;
					}
					catch (Exception)
					{
						// clear the state directory of all content since it's probably
						// corrupted
						CleanSavedStateDirectory(storage);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Helper for emptying the screens directory in isolated storage
		/// </summary>
		void CleanSavedStateDirectory(IsolatedStorageFile storage)
		{
			// delete each file in the state directory
			string[] files = storage.GetFileNames(SERIALIZE.SAVE_DIRECTORY_FILES);
			foreach (string file in files)
			{
				// GetFileNames returns bare names, so the directory has to be added back before
				// deleting.
				storage.DeleteFile(
					Path.Combine(SERIALIZE.SAVE_DIRECTORY, file));
			}
		}

		#endregion
	}
}
