using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EvriVia.Avatars;
using EvriVia.Graphics;
using EvriVia.Graphics3D;
using EvriVia.Helpers;
using EvriVia.Menu;
using EvriVia.PureHelpers;

namespace EvriViaStart
{
	/// <summary>
	/// The avatar screen (parts 001, 006 and 007): player one's avatar seen through a 3D camera that
	/// glides in on entry and that the arrow keys orbit. Every 4 s the avatar changes what it plays:
	/// a standing preset, the shipped custom clip Content/Avatars/wave.xnb once (after which the
	/// avatar goes back to a preset by itself), or the same clip mixed onto the arms over a preset.
	/// It blinks, its joints sway on springs, and each act picks a resting face. The avatar renderer
	/// is a stand-in that draws nothing, so the screen shows and logs (each second) what plays, the
	/// head's world position and the camera's position.
	/// </summary>
	public sealed class AvatarScreen : GameScreen
	{
		public const string g_szContentRoot = "Avatars";
		public const string g_szClip = "wave";
		private static readonly TimeSpan s_tsAct = TimeSpan.FromSeconds(4);
		private static readonly TimeSpan s_tsLog = TimeSpan.FromSeconds(1);
		/// <summary>Orbit speed of the arrow keys, radians per second.</summary>
		private const float fOrbitSpeed = 1.5f;

		private readonly GameTimeM m_gameTime = new GameTimeM();
		private ILogging m_log;
		private AvatarFrame m_avatar;
		private FullAnimation m_wave;
		private Camera m_camera;
		private Vector2 m_vOrbit;
		private int m_iAct;
		private TimeSpan m_tsActLeft;
		private TimeSpan m_tsLogLeft = s_tsLog;
		private string m_szPlaying = string.Empty;

		public override void LoadContent(ContentManager Content)
		{
			m_log = ((EvriViaGame)ScreenManager.Game).Log;

			// The clip loads and is cut to its three frames on FullAnimation's own thread.
			m_wave = new FullAnimation(Content, g_szContentRoot);
			m_wave.szName = g_szClip;
			m_wave.iStartFrame = 0;
			m_wave.iEndFrame = 2;
			m_wave.BodyPart = AnimationBodyPartID.Arms;
			m_wave.StartLoadAndProcessDataThread();

			m_avatar = new AvatarFrame(HelpAvatar.GetAvatarToAdd(PlayerIndex.One));
			m_avatar.AmbientLightColor = AvatarConstants.vcDefaultAvatarAmbientLightColor;
			m_avatar.LightColor = AvatarConstants.vcDefaultAvatarLightColor;
			m_avatar.LightDirection = AvatarConstants.vDefaultAvatarLightDirection;
			m_avatar.Blinking = true;
			// Half speed: the clip's middle frame then holds for a second and shows in the log.
			m_avatar.AnimationSpeed = 0.5f;
			m_avatar.AddJointRotationSprings(AvatarSpringManager.MainBones, 20f, 0.002f, 0.1f);

			// The camera starts far off and makes one timed move in to the avatar's middle.
			Vector3 vMid = m_avatar.MidPosition;
			m_camera = new Camera(vMid + new Vector3(0f, 6f, 40f), vMid, vMid, 45f,
				ScreenManager.GraphicsDevice.Viewport.AspectRatio, 0.1f, 1000f, 4f, 60f, 0.1f, 0.5f);
			m_camera.InitiateMove(vMid + new Vector3(0f, 1f, 14f), vMid, 2000, LerpType.Snappy);
			m_log.WriteLine(1, "Avatar screen: " + m_avatar.Name + ", " + m_avatar.BodyType + "; camera moving in");
			NextAct();
		}

		/// <summary>The next act: a standing preset, the clip once, or the clip mixed onto the arms.</summary>
		private void NextAct()
		{
			int iAct = m_iAct++ % 3;
			if (iAct != 0 && !m_wave.bIsLoaded)
				iAct = 0;
			switch (iAct)
			{
				case 0:
					AvatarAnimationPreset preset = (AvatarAnimationPreset)(m_iAct / 3 % 8);
					m_avatar.StartPresetAnimation(preset, true);
					m_szPlaying = "preset " + preset;
					break;
				case 1:
					m_avatar.StartCustomAnimation(m_wave, false);
					m_szPlaying = "custom " + m_wave.szName + " once, then a preset";
					break;
				default:
					m_avatar.StartAnimationInAnimationManager(m_wave, false, false);
					m_szPlaying = "mixed " + m_wave.szName + " on the " + m_wave.BodyPart + " over a preset";
					break;
			}
			m_avatar.AvatarExpression = AvatarExpressions.RandomRestingExpression;
			m_tsActLeft = s_tsAct;
			m_log.WriteLine(1, "Avatar screen: playing " + m_szPlaying + ", mouth " + m_avatar.AvatarMouth);
		}

		public override void HandleInput(InputState input)
		{
			PlayerIndex player;
			if (HELPMENUMAPPING.IsMenuCancel(input, null, null, ControllingPlayer, out player))
			{
				ExitScreen();
				return;
			}
			KeyboardState keys = input.CurrentKeyboardStates[(int)(ControllingPlayer ?? PlayerIndex.One)];
			m_vOrbit = new Vector2((keys.IsKeyDown(Keys.Left) ? -1f : 0f) + (keys.IsKeyDown(Keys.Right) ? 1f : 0f),
				(keys.IsKeyDown(Keys.Up) ? -1f : 0f) + (keys.IsKeyDown(Keys.Down) ? 1f : 0f));
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			TimeSpan tsElapsed = gameTime.ElapsedGameTime;
			float fStep = fOrbitSpeed * (float)tsElapsed.TotalSeconds;
			m_camera.Orbit(m_vOrbit.X * fStep, m_vOrbit.Y * fStep);
			m_gameTime.Update(gameTime);
			m_camera.Update(m_gameTime);

			m_tsActLeft -= tsElapsed;
			if (m_tsActLeft <= TimeSpan.Zero)
				NextAct();
			m_avatar.Update(tsElapsed);

			m_tsLogLeft -= tsElapsed;
			if (m_tsLogLeft <= TimeSpan.Zero)
			{
				m_tsLogLeft += s_tsLog;
				m_log.WriteLine(1, "Avatar screen: " + m_szPlaying + "; head at " + m_avatar.GetLocationOfBoneInWorldSpace(AvatarBone.Head)
					+ ", camera at " + m_camera.Position + " (" + m_camera.CameraState + ")");
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			m_avatar.Draw(spriteBatch, m_camera);
			Color color = ColorWithTransitionAlpha(Color.White);
			CTextManager.textManager.DrawString(spriteBatch, eFonts.Swansea, "Avatar: " + m_szPlaying, new Vector2(0f, 160f), color, 36f, eAlignHoriz.Center, eAlignVert.Center);
			CTextManager.textManager.DrawString(spriteBatch, eFonts.Swansea, "Head " + m_avatar.GetLocationOfBoneInWorldSpace(AvatarBone.Head), new Vector2(0f, 210f), color, 30f, eAlignHoriz.Center, eAlignVert.Center);
			CTextManager.textManager.DrawString(spriteBatch, eFonts.Swansea, "Camera " + m_camera.Position + " - arrow keys orbit", new Vector2(0f, 255f), color, 30f, eAlignHoriz.Center, eAlignVert.Center);
			base.Draw(spriteBatch);
		}
	}
}
