/*
 * Provides 2D drawing helpers built on a logical coordinate space whose origin is the screen
 * center. VirtualScreen defines that space: its size, a proportional safe area, a centered
 * viewport, and conversions to and from real screen pixels. Initialize publishes one VirtualScreen
 * through AppServices.CurrentScreen, and the static Screen property reads it back.
 * TiledSpriteBackground reads Screen to size and tile a scrolling texture, so a screen must be
 * initialized before its Draw runs. TextDrawer is a line cursor: each call forwards its stored
 * batch, font, alignment and color to CTextManager.textManager, then moves down one line height.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


using EvriVia.HGHelpers;
using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
	/// <summary>
	/// Keeps state between calls, so Reset must run before the first draw and again to start a new
	/// block. After Reset the cursor sits at the starting position and the line count is zero.
	/// </summary>
	public class TextDrawer
	{
		private SpriteBatch	m_spriteBatch;
		private eFonts		m_font;

		private Vector2		m_vStartingPos;
		/// <summary>
		/// Position passed to each draw. Only Y changes, by m_fLineAdvance per line, so X stays at
		/// the starting X.
		/// </summary>
		private Vector2		m_vCurrentPos;
		/// <summary>
		/// Line height set by Reset. It is used as the vertical step and is also passed to every
		/// CTextManager call.
		/// </summary>
		private float		m_fLineAdvance;
		private eAlignHoriz	m_AlignHoriz;
		private eAlignVert	m_AlignVert;
		private Color		m_Color;
		/// <summary>
		/// Lines consumed since Reset, skipped ones included; JumpToLine compares against this
		/// count.
		/// </summary>
		private int			m_iLines;

		public TextDrawer()
		{
		}
		
		/// <summary>
		/// Replaces all state and rewinds the cursor. The same batch, font and alignment then apply
		/// to every following line until the next Reset.
		/// </summary>
		public void Reset( SpriteBatch spriteBatch, eFonts font, Vector2 vStartingPos, float fTextHeight, eAlignHoriz alignHoriz, eAlignVert alignVert, Color defaultColor )
		{
			m_spriteBatch = spriteBatch;
			m_font = font;
			m_vStartingPos = vStartingPos;
			m_vCurrentPos = vStartingPos;
			m_fLineAdvance = fTextHeight;
			m_AlignHoriz = alignHoriz;
			m_AlignVert = alignVert;
			m_iLines = 0;
			m_Color = defaultColor;
		}

		/// <summary>
		/// Same as the other Reset, except that the default color is white.
		/// </summary>
		public void Reset( SpriteBatch spriteBatch, eFonts font, Vector2 vStartingPos, float fTextHeight, eAlignHoriz alignHoriz, eAlignVert alignVert )
		{
			m_spriteBatch = spriteBatch;
			m_font = font;
			m_vStartingPos = vStartingPos;
			m_vCurrentPos = vStartingPos;
			m_fLineAdvance = fTextHeight;
			m_AlignHoriz = alignHoriz;
			m_AlignVert = alignVert;
			m_iLines = 0;
			m_Color = Color.White;
		}
		
		//----------

		public void DrawLine( string szText )
		{
			// The text is drawn first and the cursor advances afterwards, so the first line after
			// Reset lands exactly at the starting position.
			CTextManager.textManager.DrawString(m_spriteBatch, m_font, szText, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert, false);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		/// <summary>
		/// The given color applies to this line only; m_Color stays as it was for later lines.
		/// </summary>
		public void DrawLine( string szText, Color color )
		{
			CTextManager.textManager.DrawString(m_spriteBatch, m_font, szText, m_vCurrentPos, color, m_fLineAdvance, m_AlignHoriz, m_AlignVert, false);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		public void DrawStringAndString( string szText, string szText2 )
		{	
			CTextManager.textManager.DrawStringAndString(m_spriteBatch, m_font, szText, szText2, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		public void DrawStringAndInt( string szText, int iValue )
		{
			CTextManager.textManager.DrawStringAndInt(m_spriteBatch, m_font, szText, iValue, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}
		
		public void DrawStringAndInt( string szText, int iValue, Color color )
		{
			CTextManager.textManager.DrawStringAndInt(m_spriteBatch, m_font, szText, iValue, m_vCurrentPos, color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		public void DrawStringAndBool( string szText, bool b )
		{
			CTextManager.textManager.DrawStringAndBool(m_spriteBatch, m_font, szText, b, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}
		
		public void DrawStringAndFloat( string szText, float f, int iDigitsRightSide )
		{
			CTextManager.textManager.DrawStringAndFloat(m_spriteBatch, m_font, szText, f, iDigitsRightSide, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}
		
		public void DrawStringAndTimespan( string szText, TimeSpan ts )
		{
			CTextManager.textManager.DrawStringAndTimespan(m_spriteBatch, m_font, szText, ts, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		/// <summary>
		/// The cursor advances by a single line, however many strings the array holds.
		/// </summary>
		public void DrawStrings( string[] szTexts )
		{
			CTextManager.textManager.DrawStrings(m_spriteBatch, m_font, szTexts, m_vCurrentPos, m_Color, m_fLineAdvance, m_AlignHoriz, m_AlignVert);
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}

		// spare lines for readability
		public void SkipLine()
		{
			// Moves down one line without drawing. The line is still counted, so JumpToLine stays
			// in step.
			m_vCurrentPos.Y += m_fLineAdvance;
			m_iLines++;
		}
		
		// spare lines for readability
		public void JumpToLine( int iLine )
		{
			// Only moves forward: if the count is already at or past iLine, nothing happens.
			// Example: after 2 lines, JumpToLine(5) adds 3 line heights and leaves m_iLines at 5.
			while( m_iLines < iLine )
			{
				m_iLines++;
				m_vCurrentPos.Y += m_fLineAdvance;
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////////

	public class TiledSpriteBackground
	{
		private readonly Texture2D			m_texBackground;
		/// <summary>
		/// Width of each tile in logical units; the tile height follows from the texture's aspect
		/// ratio.
		/// </summary>
		private readonly float				m_fBackgroundWidth;
		private readonly Vector2			m_vCycleFrequency;	// the background will cycle every <n> seconds in X and Y
		/// <summary>
		/// Opacity from 0 to 1, turned into the alpha byte of the draw color; it starts at 1.
		/// </summary>
		private float						m_fAlpha;
		/// <summary>
		/// Scroll offset on each axis, as a fraction of one tile. Update advances it and Draw uses
		/// it to shift the tile grid.
		/// </summary>
		private Vector2						m_vCyclePosition;
        private Color                       m_Color = Color.White;
	
		// cycle frequency is the number of seconds for it to cycle between 0 and 1
		public TiledSpriteBackground( Texture2D p_texBackground, float p_fBackgroundWidth, Vector2 p_vCycleFrequency )
		{
			m_texBackground = p_texBackground;
			m_fBackgroundWidth = p_fBackgroundWidth;
			m_vCycleFrequency = p_vCycleFrequency;
			m_fAlpha = 1.0f;
		}
        
        public float Alpha
        {
            get             { return m_fAlpha; }
            set             { m_fAlpha = value; }
        }

        public Color Color
        {
            get             { return m_Color; }
            set             { m_Color = value; }
        }

		public void Update( GameTime gameTime )
		{
			// A zero frequency keeps the axis still and also avoids dividing by zero. Example: a
			// frequency of 4 with a 1/60 s frame adds about 0.0042, so the offset covers one full
			// tile in 4 seconds. A negative frequency scrolls the other way.
			if( m_vCycleFrequency.X != 0.0f )
			{
				m_vCyclePosition.X += (float)gameTime.ElapsedGameTime.TotalSeconds / m_vCycleFrequency.X;
				// Wraps the X offset back into the range -1 to 1 so it stays small over long runs.
				// A shift of a whole tile looks the same as no shift, because the grid repeats.
				while( m_vCyclePosition.X > 1.0f )
				{
					m_vCyclePosition.X -= 1.0f;
				}
				while( m_vCyclePosition.X < -1.0f )
				{
					m_vCyclePosition.X += 1.0f;
				}
			}

			// A zero Y frequency likewise leaves the vertical offset untouched.
			if( m_vCycleFrequency.Y != 0.0f )
			{
				m_vCyclePosition.Y += (float)gameTime.ElapsedGameTime.TotalSeconds / m_vCycleFrequency.Y;
				while( m_vCyclePosition.Y > 1.0f )
				{
					m_vCyclePosition.Y -= 1.0f;
				}
				while( m_vCyclePosition.Y < 1.0f )
				{
					m_vCyclePosition.Y += 1.0f;
				}
			}
		}

		public void Draw( SpriteBatch spriteBatch )
		{
            Color color = m_Color;
            // Only the alpha is replaced; the tint's RGB is kept. The cast truncates, so an alpha
            // of 0.5 gives 127.
            color.A = (byte)(m_fAlpha * 255);
            
            // Tile size in logical units: the set width, and a height scaled by the texture's
            // height-to-width ratio. VirtualScreen.Screen must be set here; if it is null, this
            // member access throws.
            Vector2 vSize = new Vector2( m_fBackgroundWidth, VirtualScreen.Screen.BitmapHeightFromWidth(m_texBackground, m_fBackgroundWidth) );
			
			Vector2 vUL = Vector2.Zero;
			// Rows start one full screen height above the center, pushed further up by the scroll
			// offset, so the first row begins above the top edge, which sits at minus half the
			// height.
			vUL.Y = -VirtualScreen.Screen.LogicalScreenDims.Y - vSize.Y * m_vCyclePosition.Y;
			
			// Both loops are do-while, so at least one row, and one tile per row, are always
			// drawn. A loop ends once the next tile would start at or beyond the full logical
			// width or height measured from the center.
			do
			{
				// Each row restarts X the same way. Example: with a 1280-wide logical screen,
				// 512-wide tiles and an X offset of 0.25, tiles are drawn at -1408, -896, -384,
				// 128, 640 and 1152, and the loop stops at 1664.
				vUL.X = -VirtualScreen.Screen.LogicalScreenDims.X - vSize.X * m_vCyclePosition.X;
				do
				{
					HELPSPRITE.DrawSpriteW( spriteBatch, m_texBackground, m_fBackgroundWidth, vUL, 0.0f, SpriteEffects.None, color );
					vUL.X += vSize.X;
				} while( vUL.X < VirtualScreen.Screen.LogicalScreenDims.X );

				vUL.Y += vSize.Y;
			} while( vUL.Y < VirtualScreen.Screen.LogicalScreenDims.Y );
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	
	public class VirtualScreen
	{
		private Vector2 m_vRealScreenDimensions;	// the actual screen size
		private Vector2 m_vVirtualScreenDims;		// the virtual screen size.  The game is designed to be played within this screen area, but may be scaled up or down to fit the actual screen size
		private Viewport m_VirtualViewPort;			// the virtual viewport settings
		private float m_fScreenAspectRatio;
		private float m_fSafeAreaPercentage;

		/// <summary>
		/// Both rectangles are computed once, in SetupScreenRect. Nothing changes the dimensions or
		/// the percentage afterwards.
		/// </summary>
		private FloatRect m_rSafeArea;
		private FloatRect m_rScreenArea;

		/// <summary>
		/// Private: instances come only from Create, which the Initialize overloads call.
		/// </summary>
		private VirtualScreen( float fLogicalSizeX, float fLogicalSizeY, float fRealPosX, float fRealPosY, float fScreenAspectRatio, float fSafeAreaPercentage )
		{
			SetupScreenRect( fLogicalSizeX, fLogicalSizeY, fRealPosX, fRealPosY, fScreenAspectRatio, fSafeAreaPercentage );
		}

		/// <summary>
		/// Uses a safe-area percentage of 0.8, the same literal that DefaultSafeAreaPercentage
		/// returns, so change both together.
		/// </summary>
		public static VirtualScreen Initialize( float fLogicalX, float fLogicalY, float fRealX, float fRealY, float fScreenAspectRatio )
		{
			return Initialize( fLogicalX, fLogicalY, fRealX, fRealY, fScreenAspectRatio, 0.8f );
		}
		
		/// <summary>
		/// Builds a new screen and stores it as the shared AppServices.CurrentScreen, replacing any
		/// earlier one, so every later VirtualScreen.Screen call returns it.
		/// </summary>
		public static VirtualScreen Initialize( float fLogicalX, float fLogicalY, float fRealX, float fRealY, float fScreenAspectRatio, float fSafeAreaPercentage )
		{
			AppServices.CurrentScreen = Create( fLogicalX, fLogicalY, fRealX, fRealY, fScreenAspectRatio, fSafeAreaPercentage );
			return AppServices.CurrentScreen;
		}

		/// <summary>
		/// Clears the shared screen. After this, Screen returns null and TiledSpriteBackground.Draw
		/// throws when it reaches the screen.
		/// </summary>
		public static void Destroy()
		{
			AppServices.CurrentScreen = null;
		}

		// friend class for just this class being made
		internal static VirtualScreen Create( float fLogicalSizeX, float fLogicalSizeY, float fRealPosX, float fRealPosY, float fScreenAspectRatio, float fSafeAreaPercentage )
		{
			return new VirtualScreen( fLogicalSizeX, fLogicalSizeY, fRealPosX, fRealPosY, fScreenAspectRatio, fSafeAreaPercentage );
		}

		/// <summary>
		/// The logical origin is the center, so the viewport is placed at minus half the size:
		/// 1280x720 gives X -640 and Y -360. The int cast truncates toward zero, so an odd width of
		/// 1281 also gives -640.
		/// </summary>
		private void SetupScreenRect( float fLogicalSizeX, float fLogicalSizeY, float fRealPosX, float fRealPosY, float fScreenAspectRatio, float fSafeAreaPercentage )
		{
			m_vVirtualScreenDims.X = fLogicalSizeX;
			m_vVirtualScreenDims.Y = fLogicalSizeY;
			m_vRealScreenDimensions.X = fRealPosX;
			m_vRealScreenDimensions.Y = fRealPosY;

			m_VirtualViewPort = new Viewport();
			m_VirtualViewPort.Width = (int)fLogicalSizeX;
			m_VirtualViewPort.Height = (int)fLogicalSizeY;
			m_VirtualViewPort.X = (int)(-fLogicalSizeX / 2.0f);
			m_VirtualViewPort.Y = (int)(-fLogicalSizeY / 2.0f);
			m_VirtualViewPort.MinDepth = 0;
			m_VirtualViewPort.MaxDepth = 1.0f;
			
			m_fScreenAspectRatio = fScreenAspectRatio;
			m_fSafeAreaPercentage = fSafeAreaPercentage;

			// These two lines must stay after the size and percentage assignments, because the
			// edge properties they call read those fields. Example: 1280x720 at 0.8 gives a safe
			// area at (-512, -288) sized 1024 by 576.
			m_rSafeArea = new FloatRect( LeftOfSafeArea, TopOfSafeArea, RightOfSafeArea - LeftOfSafeArea, BottomOfSafeArea - TopOfSafeArea );
			m_rScreenArea = new FloatRect( LeftOfScreen, TopOfScreen, RightOfScreen - LeftOfScreen, BottomOfScreen - TopOfScreen );
		}
		//----------
		
		public static VirtualScreen Screen
		{
			get { return AppServices.CurrentScreen; }
		}
		
		/// <summary>
		/// Inverse of LogicalToScreenPosX: it moves the real origin to the screen center, then
		/// scales by the logical/real ratio. Example: with logical 1280 over real 1920, pixel 1920
		/// maps to (1920-960)*1280/1920 = 640.
		/// </summary>
		public float ScreenToLogicalPosX( float f )
		{
			return (f - m_vRealScreenDimensions.X / 2.0f) * m_vVirtualScreenDims.X / m_vRealScreenDimensions.X;
		}
		public float ScreenToLogicalPosY( float f )
		{
			return (f - m_vRealScreenDimensions.Y / 2.0f) * m_vVirtualScreenDims.Y / m_vRealScreenDimensions.Y;
		}
		/// <summary>
		/// Sizes are only scaled, with no center shift, since a length does not depend on the
		/// origin.
		/// </summary>
		public float ScreenToLogicalSizeX( float f )
		{
			return f * m_vVirtualScreenDims.X / m_vRealScreenDimensions.X;
		}
		public float ScreenToLogicalSizeY( float f )
		{
			return f * m_vVirtualScreenDims.Y / m_vRealScreenDimensions.Y;
		}
		
		public float ScreenToLogicalWidth( float f )
		{
			return ScreenToLogicalSizeX( f );
		}
		
		public float ScreenToLogicalHeight( float f )
		{
			return ScreenToLogicalSizeY( f );
		}
		
		/// <summary>
		/// Moves the center origin to the left edge, then scales by the real/logical ratio.
		/// Example: with logical 1280 over real 1920, logical 0 maps to 960 and -640 maps to 0.
		/// </summary>
		public float LogicalToScreenPosX( float f/*in logical, 0,0 == center */ )
		{
			return (f + m_vVirtualScreenDims.X / 2.0f) * (m_vRealScreenDimensions.X / m_vVirtualScreenDims.X);
		}

		public float LogicalToScreenPosY( float f/*in logical, 0,0 == center */ )
		{
			return (f + m_vVirtualScreenDims.Y / 2.0f) * (m_vRealScreenDimensions.Y / m_vVirtualScreenDims.Y);
		}

		public float LogicalToScreenSizeX( float f )
		{
			return f * (m_vRealScreenDimensions.X / m_vVirtualScreenDims.X);
		}

		public float LogicalToScreenSizeY( float f )
		{
			return f * (m_vRealScreenDimensions.Y / m_vVirtualScreenDims.Y);
		}

		public Vector2 LogicalToScreenSize( Vector2 v )
		{
			return new Vector2( LogicalToScreenSizeX( v.X ), LogicalToScreenSizeY( v.Y ) );
		}
		
		public Vector2 ScreenToLogicalPos( Vector2 v/*in screen space*/ )
		{
			Vector2 convertedPos = Vector2.Zero;
			convertedPos.X = ScreenToLogicalPosX( v.X );
			convertedPos.Y = ScreenToLogicalPosY( v.Y );
			return convertedPos;
		}
		
		public Vector2 ScreenToLogicalSize( Vector2 v/*in screen space*/ )
		{
			Vector2 convertedPos = Vector2.Zero;
			convertedPos.X = ScreenToLogicalSizeX( v.X );
			convertedPos.Y = ScreenToLogicalSizeY( v.Y );
			return convertedPos;
		}
		
		public Vector2 LogicalToScreenPos( Vector2 v/*in logical, 0,0 == center */ )
		{
			return new Vector2 { X = LogicalToScreenPosX( v.X ), Y = LogicalToScreenPosY( v.Y ) };
		}

		/// <summary>
		/// Left and Top are mapped as positions, Width and Height as sizes. Each result is
		/// truncated to int separately, so at a 1.5 scale a width of 101 becomes 151.
		/// </summary>
		public Rectangle LogicalToScreenRect( Rectangle rInput )
		{
			return new Rectangle { X = (int)LogicalToScreenPosX(rInput.Left), Y = (int)LogicalToScreenPosY(rInput.Top), 
									Width = (int)LogicalToScreenSizeX(rInput.Width),
									Height = (int)LogicalToScreenSizeY(rInput.Height) };
		}
		
		/// <summary>
		/// Same mapping as the Rectangle overload, but fractions are kept.
		/// </summary>
		public FloatRect LogicalToScreenRect( FloatRect rInput )
		{
			return new FloatRect { X = LogicalToScreenPosX(rInput.Left), Y = LogicalToScreenPosY(rInput.Top), 
									Width = LogicalToScreenSizeX(rInput.Width),
									Height = LogicalToScreenSizeY(rInput.Height) };
		}
		
		/// <summary>
		/// The float multiply happens first, so the integer texture sizes never go through integer
		/// division. Example: a 256x128 texture drawn 512 wide gets a height of 256.
		/// </summary>
		public float BitmapHeightFromWidth( Texture2D tex, float fWidth )
		{
			return fWidth * tex.Height / tex.Width;
		}

		public float BitmapWidthFromHeight( Texture2D tex, float fHeight )
		{
			return fHeight * tex.Width / tex.Height;
		}

		/// <summary>
		/// Corners are in logical coordinates, where negative Y is up; this matches
		/// LogicalToScreenPosY, which maps minus half the height to pixel 0.
		/// </summary>
		public Vector2 TopLeftOfScreen
		{
			get { return -m_vVirtualScreenDims / 2.0f; }
		}
		
		public Vector2 TopRightOfScreen
		{
			get { return new Vector2( m_vVirtualScreenDims.X, -m_vVirtualScreenDims.Y ) / 2.0f; }
		}
		
		public Vector2 BottomLeftOfScreen
		{
			get { return new Vector2( -m_vVirtualScreenDims.X, m_vVirtualScreenDims.Y ) / 2.0f; }
		}
		
		public Vector2 BottomRightOfScreen
		{
			get { return m_vVirtualScreenDims / 2.0f; }
		}
		
		//----------

		public Vector2 TopLeftOfSafeArea
		{
			// Safe-area corners scale the half-size by m_fSafeAreaPercentage, so the safe area
			// stays centered. At 0.8 it spans 80% of each dimension.
			get { return -m_vVirtualScreenDims * m_fSafeAreaPercentage / 2.0f; }
		}
		
		public Vector2 TopRightOfSafeArea
		{
			get { return new Vector2( m_vVirtualScreenDims.X, -m_vVirtualScreenDims.Y ) * m_fSafeAreaPercentage / 2.0f; }
		}
		
		public Vector2 BottomLeftOfSafeArea
		{
			get { return new Vector2( -m_vVirtualScreenDims.X, m_vVirtualScreenDims.Y ) * m_fSafeAreaPercentage / 2.0f; }
		}
		
		public Vector2 BottomRightOfSafeArea
		{
			get { return m_vVirtualScreenDims * m_fSafeAreaPercentage / 2.0f; }
		}
		
		//----------

		public float TopOfSafeArea { get { return -m_vVirtualScreenDims.Y * m_fSafeAreaPercentage / 2.0f; } }
		public float BottomOfSafeArea { get { return m_vVirtualScreenDims.Y * m_fSafeAreaPercentage / 2.0f; } }
		public float LeftOfSafeArea { get { return -m_vVirtualScreenDims.X * m_fSafeAreaPercentage / 2.0f; } }
		public float RightOfSafeArea { get { return m_vVirtualScreenDims.X * m_fSafeAreaPercentage / 2.0f; } }
		
		//----------
		
		public float TopOfScreen { get { return -m_vVirtualScreenDims.Y / 2.0f; } }
		public float BottomOfScreen { get { return m_vVirtualScreenDims.Y / 2.0f; } }
		public float LeftOfScreen { get { return -m_vVirtualScreenDims.X / 2.0f; } }
		public float RightOfScreen { get { return m_vVirtualScreenDims.X / 2.0f; } }
		
		//----------
		
		public FloatRect SafeArea												{ get{ return m_rSafeArea; } }
		public FloatRect Area													{ get{ return m_rScreenArea; } }

		//----------

		public Vector2 RealScreenDimensions										{ get{ return m_vRealScreenDimensions; } }
		
		/// <summary>
		/// The full logical size given to Initialize, not half of it; TiledSpriteBackground uses it
		/// as its tiling bounds.
		/// </summary>
		public Vector2 LogicalScreenDims										{ get{ return m_vVirtualScreenDims; } }

		public Viewport LogicalViewport											{ get{ return m_VirtualViewPort; } }
		public float ScreenAspectRatio											{ get{ return m_fScreenAspectRatio; } }
        public float SafeAreaPercentage											{ get{ return m_fSafeAreaPercentage; } }
        public float DefaultSafeAreaPercentage									{ get{ return 0.8f; } }
	}	
}
