/*
 * Runs the front-end menu: a home overlay, a horizontally paged level select (one page per zone
 * plus a final liftoff page), and a customisation panel with upgrade and parts tabs. The panels
 * are placed from one scalar, target, in page units: 0..lastPage are level-select pages, -1 is
 * home and -2 is customisation. Update eases both the transform's x and guiOffset toward target
 * and turns swipes into page changes, while OnGUI draws every panel each frame, shifted by
 * guiOffset screen widths. Start picks the first state from GameState flags. Coroutines fade the
 * home overlay and clear guiEnabled while they run, and Active blocks input while a tutorial or
 * settings screen shows.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectGUI : MonoBehaviour
{
	public GUISkin 			skin;
	public GUISkin 			handheldSkin;
	public Texture2D		homeIcon;
			
	public Sprite			left;
	public Sprite			right;
	public Sprite			top;
	public Sprite			bottom;
	
	public Level[]			levels;
	public UpgradeButton[]	upgradeButtons;
	public PartItem[]		partItems;
	public Ship				ship;
	
	/// <summary>
	/// One button per Level, built in Awake and drawn three to a zone page in OnGUI.
	/// </summary>
	private LevelSelectButton[]	buttons;
	
	/// <summary>
	/// Desired horizontal position in page units. It is fractional while a finger drag is in
	/// progress and is snapped back to a whole page on release.
	/// </summary>
	private float				target;
	/// <summary>
	/// Selected level-select page; lastPage (3) is the liftoff page that follows the three zone
	/// pages.
	/// </summary>
	private int					page;
	private int					lastPage		= 3;
	
	/// <summary>
	/// Smoothed copy of target; OnGUI multiplies it by -GUIMetrics.Width to slide the IMGUI panels
	/// in step with the transform.
	/// </summary>
	private float				guiOffset;
	private GUIState			state			= GUIState.Home;
	
	public int					seatbeltLevel	= 4;
		
	private Vector2				customisingScrollOffset = new Vector2( 0.0f, 0.0f );
	private Vector2				partsScrollOffset		= new Vector2( 0.0f, 0.0f );
	private Vector2				startPosition			= new Vector2( 0.0f, 0.0f );
		
	public Texture2D			logo;
	private float				startTime;
	private bool				swiping;
	private bool				customisingDragging;
	private bool				partsDragging;
	
	/// <summary>
	/// introT rises toward 1 on Home and falls toward 0 elsewhere, and the top-bar controls use 1 -
	/// introT as their alpha. introA is the home overlay's alpha and only the transition coroutines
	/// and Start change it.
	/// </summary>
	private float				introT;
	private float				introA;
	public SpriteRenderer[]		introSprites;
		
	/// <summary>
	/// True shows the upgrades tab, false the parts tab.
	/// </summary>
	private bool				customising 	= true;
	/// <summary>
	/// Cleared by the transition coroutines so that buttons ignore clicks mid-fade.
	/// </summary>
	private bool				guiEnabled		= true;
	
	private TutorialScreen[]	tutorials;
	private SettingsScreen		settings;
	
	public AudioClip			buttonSound;
	public AudioClip			zoneSelectSound;
	public AudioClip			zoneSwoosh;
	public AudioClip			purchaseSound;
	
	/// <summary>
	/// Assumes at least four TutorialScreen components and that Start has already assigned
	/// settings.
	/// </summary>
	private bool				Active
	{
		get
		{
			return !tutorials[ 0 ].Showing && !tutorials[ 1 ].Showing && !tutorials[ 2 ].Showing && !tutorials[ 3 ].Showing && !settings.Showing;
		}
	}
	
	/// <summary>
	/// Copies saved upgrade and part flags into the inspector arrays by index, so the GameState
	/// arrays must be at least as long. Tutorials 1 and 2 are enabled only once their zone is open,
	/// and tutorial 3 only when every part is obtained.
	/// </summary>
	void Awake()
	{
		buttons = new LevelSelectButton[ levels.Length ];
		for( int i = 0; i < levels.Length; ++i )
		{
			buttons[ i ] = new LevelSelectButton( levels[ i ].sprite, levels[ i ].icon, levels[ i ].part, levels[ i ].description, levels[ i ].cogCount );
			buttons[ i ].index = i;
		}
		
		bool[] upgrades = GameState.instance.Upgrades;
		for( int i = 0; i < upgradeButtons.Length; ++i )
		{
			upgradeButtons[ i ].purchased = upgrades[ i ];
		}
		
		bool[] parts = GameState.instance.Parts;
		for( int i = 0; i < partItems.Length; ++i )
		{
			partItems[ i ].obtained = parts[ i ];
		}
		
		tutorials = GetComponents< TutorialScreen >();
		tutorials[ 1 ].enabled = GameState.instance.ZoneIsOpen( 1 );
		tutorials[ 2 ].enabled = GameState.instance.ZoneIsOpen( 2 );
		tutorials[ 3 ].enabled = GameState.instance.ObtainedParts == GameState.instance.TotalParts;
	}
	
	/// <summary>
	/// The first matching case wins: first run, then the home flag, then the customise flag, else
	/// level select on the saved zone. The one-shot flags are cleared so the next scene load falls
	/// through to the default.
	/// </summary>
	void Start()
	{	
		settings = GetComponent< SettingsScreen >();
	
		if( GameState.instance.FirstRun() )
		{
			// A first run skips the home overlay (introA stays 0) and plays the intro with its
			// controls hidden.
			state 				= GUIState.LevelSelect;
			
			Handheld.PlayFullScreenMovie( "Intro.mp4", new Color( 0.0f, 0.0f, 0.0f, 1.0f ), FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit );
		}
		else if( GameState.home )
		{			
			state 	= GUIState.Home;
			
			GameState.home 	= false;
			
			// Both at 1 so the home overlay and its fade timer start fully shown, with no fade-in.
			introT	= 1.0f;
			introA	= 1.0f;
		}
		else if( GameState.customise )
		{
			state = GUIState.Customization;
			GameState.customise = false;
		}
		else
		{
			state 	= GUIState.LevelSelect;
			page	= GameState.zone;
		}
		
		// Snaps the transform, guiOffset and target to the chosen position so the menu does not
		// slide in on load.
		if( state == GUIState.Customization )
		{
			guiOffset = -2.0f;
			transform.position 	= new Vector3( -2.0f, transform.position.y, transform.position.z );
			target				= -2.0f;
		}
		else if( state == GUIState.LevelSelect )
		{
			guiOffset = page;
			transform.position 	= new Vector3( page, transform.position.y, transform.position.z );
			target				= page;
		}
		else
		{
			guiOffset = -1.0f;
			transform.position 	= new Vector3( -1.0f, transform.position.y, transform.position.z );
			target				= -1.0f;
		}
		
		// When the player has just opened the next zone (or, in zone 2, collected every part) and
		// that tutorial has not been seen, log the progress and scroll to the next page. Example:
		// zone 0, zone 1 open, tutorials[1] unseen, so page becomes 1 after a second.
		if
		(
			( GameState.zone == 0 && GameState.instance.ZoneIsOpen( GameState.zone + 1 ) && GameState.instance.Tutorials[ tutorials[ 1 ].tutorialIndex ] == false )
		||  ( GameState.zone == 1 && GameState.instance.ZoneIsOpen( GameState.zone + 1 ) && GameState.instance.Tutorials[ tutorials[ 2 ].tutorialIndex ] == false )
		||  ( GameState.zone == 2 && GameState.instance.ObtainedParts == GameState.instance.TotalParts && GameState.instance.Tutorials[ tutorials[ 3 ].tutorialIndex ] == false )
		)
		{
            GoogleUniversalAnalytics.Instance.sendEventHit("Zone Progress", "Zone " + (1+GameState.zone), null, -1);
			StartCoroutine( AdvancePage() );
		}
	}
	
	/// <summary>
	/// Page changes even if the player has left level select meanwhile, but target moves only while
	/// still in LevelSelect; the map button later uses the new page.
	/// </summary>
	IEnumerator AdvancePage()
	{
		yield return new WaitForSeconds( 1.0f );
		page = GameState.zone + 1;
		if( state == GUIState.LevelSelect )
		{
			target = page;
		}
	}
	
	void Update()
	{
		audio.mute	= !Sound.instance.SoundEnabled;
		
		// A lerp factor of 4 * deltaTime gives an exponential ease: at 60 fps each frame closes
		// about 6.7% of the remaining gap.
		transform.position = Vector3.Lerp( transform.position, new Vector3( target, transform.position.y, transform.position.z ), 4.0f * Time.deltaTime );		
		guiOffset = Mathf.Lerp( guiOffset, target, 4.0f * Time.deltaTime );
		
		if( state != GUIState.Home )
		{
			introT = Mathf.Max( 0.0f, introT - Time.deltaTime );
		}
		else
		{
			introT = Mathf.Min( 1.0f, introT + Time.deltaTime );
		}
		
		// Swipes are handled only on the level-select screen while the primary button is held.
		if( state == GUIState.LevelSelect && Input.GetMouseButton( 0 ) )
		{
			if( Input.GetMouseButtonDown( 0 ) )
			{
				startPosition   = Input.mousePosition;
                swiping			= true;
				startTime       = Time.time;
			}
			
			if( swiping )
			{
				bool change     = false;
				
				Vector2 position    = Input.mousePosition;
				Vector2 delta       = position - startPosition;
			
				// A flip needs a nearly horizontal move (under 10 degrees), longer than a fifth of
				// the screen width, within 0.5 s. On a 1000 px screen, 250 px in 0.3 s flips.
				float distance      = Mathf.Sqrt( Mathf.Pow( delta.x, 2 ) + Mathf.Pow( delta.y, 2 ) );
				float angle         = Mathf.Atan( delta.y / delta.x ) * Mathf.Rad2Deg;
			
				float elapsed       = Time.time - startTime;
								
				if( Mathf.Abs( angle ) < 10.0f && distance > Screen.width / 5 && elapsed < 0.5f )
				{
					// A rightward drag goes back a page. Clearing swiping limits each gesture to
					// one flip until the next press.
					if( position.x > startPosition.x )
					{
						if( page > 0 )
						{
							--page;
							audio.PlayOneShot( zoneSwoosh );
                            target = page;
							swiping = false;
							change = true;
						}
					}
					else
					{
						if( page < lastPage )
						{
							++page;
							audio.PlayOneShot( zoneSwoosh );
							target = page;
							swiping = false;
							change = true;
						}
					}
				}
				
				// Without a flip, the view follows the finger, with offset measured in screen
				// widths. Overdrag past the first or last page is damped by 1 - 1/(x + 1), so
				// dragging a full screen width past the edge moves only 0.5 page.
				if( !change )
				{
					float offset    = ( position.x - startPosition.x ) / Screen.width;
					
					if( page == 0 && offset > 0.0f )
					{
						offset = 1.0f - ( 1.0f / ( offset + 1.0f ) );
					}
					else if( page == lastPage && offset < 0.0f )
					{
						offset = -( 1.0f - ( 1.0f / ( - offset + 1.0f ) ) );
					}
				
					target = page - offset;
				}
			}
		}
		
		// On release, round to the nearest page, so a slow drag past half a page still changes
		// page; e.g. target 1.6 becomes page 2.
		if( state == GUIState.LevelSelect && Input.GetMouseButtonUp( 0 ) )
		{
            swiping		= false;
			target      = page = Mathf.Clamp( Mathf.RoundToInt( target ), 0, lastPage );
		}
	}
	
	void OnGUI()
	{
		GUI.matrix	= GUIMetrics.Matrix;
		
		GUI.skin	= GUIMetrics.IsHandheld ? handheldSkin : skin;
		
		// With guiOffset equal to i, page i (drawn at i * Width) sits on screen. The customisation
		// panel, drawn at -2 * Width, shows at guiOffset -2.
		float guiV  = -GUIMetrics.Width * guiOffset;		
		
		if( state != GUIState.Home )
		{
			if( GUIMetrics.IsHandheld )
			{
				GUIUtility.ScaleAroundPivot( new Vector2( 1.1f, 1.1f ), new Vector2( GUIMetrics.Width / 2.0f - 100.0f, GUIMetrics.Height / 2.0f ) );
			}
					
			bool layout	= Event.current.type == EventType.Layout;
			
			// One group per zone page, Ceil(buttons / 3) of them; 9 levels give 3 pages.
			for( int i = 0; i < Mathf.CeilToInt( buttons.Length / 3.0f ); ++i )
			{
				GUI.BeginGroup( new Rect( guiV + i * GUIMetrics.Width + ( GUIMetrics.Width - 1650.0f ) / 2.0f + 200.0f, ( GUIMetrics.Height - 750.0f ) / 2.0f - 50.0f, GUIMetrics.Width, 950.0f ) );				
				
				for( int j = 0; j < 3 && i * 3 + j < buttons.Length; ++j )
				{
					int index = i * 3 + j;
				
					buttons[ index ].OnGUI();
					
					// Loads only when the level is open and no overlay is showing, and only for
					// the first nine buttons. Example: index 5 gives zone 1, levelIndex 2 and
					// Load(11, 0, true).
					if( buttons[ index ].Clicked && GameState.instance.LevelIsOpen( index ) && Active )
					{
                        if (index < 9)
                        {
                            audio.PlayOneShot(zoneSelectSound);
                            GameState.levelIndex = index % 3;
                            GameState.zone = i;
                            GetComponent<LoadingScreen>().Load(10 + i, 0, true);
                        }
					}
				}
				
				GUI.EndGroup();
			}
			
			// Resets the matrix, undoing the handheld scaling applied to the zone pages before the
			// liftoff page is scaled separately.
			GUI.matrix	= GUIMetrics.Matrix;
			
			if( GUIMetrics.IsHandheld )
			{
				GUIUtility.ScaleAroundPivot( new Vector2( 1.5f, 1.5f ), new Vector2( GUIMetrics.Width / 2.0f, GUIMetrics.Height / 2.0f ) );
			}
			
			// The liftoff page sits at three screen widths, matching page == lastPage.
			GUI.BeginGroup( new Rect( guiV + GUIMetrics.Width * 3 + ( GUIMetrics.Width - 562.0f ) / 2.0f, ( GUIMetrics.Height - 500.0f ) / 2.0f - 50.0f, GUIMetrics.Width, 500.0f ) );
			
			GUI.Box( new Rect( 27.0f, 0.0f, 508.0f, 203.0f ), string.Empty, GUI.skin.GetStyle( "Liftoff" ) );
			
			// Purchase is live only with every part and at least 10000 cogs; otherwise a greyed,
			// unclickable box is shown. Once unlocked, GO loads seatbeltLevel.
			if( !GameState.instance.Unlocked )
			{
				if( GameState.instance.ObtainedParts == GameState.instance.TotalParts  && GameState.instance.Cogs >= 10000)
				{
					if( GUI.Button( new Rect( 0.0f, 213.0f, 562.0f, 166.0f ), string.Empty, GUI.skin.GetStyle( "LiftoffPurchase" ) ) )
					{
						audio.PlayOneShot( purchaseSound );
						GameState.instance.Unlock();
					}
					
					GUI.Box( new Rect( 502.0f, 172.0f, 95.0f, 110.0f ), string.Empty, GUI.skin.GetStyle( "LevelSelectLocked" ) );
				}
				else
				{
					GUI.color = new Color( 0.75f, 0.75f, 0.75f, 0.5f );
					GUI.Box( new Rect( 0.0f, 213.0f, 562.0f, 166.0f ), string.Empty, GUI.skin.GetStyle( "LiftoffPurchase" ) );
					GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
				}
				
				GUI.Label( new Rect( 0.0f, 0.0f, 508.0f, 203.0f ), "REQUIRES ALL 9 SHIP PARTS", GUI.skin.GetStyle( "LiftoffText" ) );	
			}
			else
			{				
				if( GUI.Button( new Rect( 137.0f, 203.0f, 288.0f, 166.0f ), "GO!", GUI.skin.GetStyle( "HomeButtonTeal" ) ) )
				{
					GetComponent< LoadingScreen >().Load( seatbeltLevel, 0, false );
					audio.PlayOneShot( zoneSelectSound );
				}
			}
			
			GUI.EndGroup();
			
			GUI.matrix = GUIMetrics.Matrix;
			
			// The closed-zone message covers zone pages only, never the liftoff page.
			if( page < lastPage && !GameState.instance.ZoneIsOpen( page ) )
			{
				GUI.Label( new Rect( 0.0f, GUIMetrics.Height - 200, GUIMetrics.Width, 200.0f ), "COMPLETE ALL THE LEVELS IN THE PREVIOUS ZONE TO PLAY", GUI.skin.GetStyle( "Closed" ) );
			}
			
			// Drawn whenever not on Home; it stays off-screen unless guiOffset is near -2.
			CustomisingGUI( guiV );
		}
		
		// The frame sprites are drawn only on Repaint, over the panels, in every state including
		// Home.
		switch(Event.current.type)
        {
		case EventType.Layout:
			break;
		case EventType.Repaint:
			GUIMetrics.DrawSprite( new Rect( 0.0f, 0.0f, 69.0f, GUIMetrics.Height ), left );
			GUIMetrics.DrawSprite( new Rect( 0.0f, 0.0f, GUIMetrics.Width, 56.0f ), top );
			GUIMetrics.DrawSprite( new Rect( GUIMetrics.Width - 62.0f, 0.0f, 64.0f, GUIMetrics.Height ), right );
			GUIMetrics.DrawSprite( new Rect( 0.0f, GUIMetrics.Height - 94.0f, GUIMetrics.Width, 96.0f ), bottom );
			break;
		}
		
		// The top-bar controls fade in as introT falls after leaving home. Clicks are accepted
		// only when guiEnabled and Active, even though the buttons are always drawn.
		if( state != GUIState.Home )
		{
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f - introT );
			if( GUI.Button( new Rect( 55.0f, 55.0f, 200.0f, 150.0f ), homeIcon, GUI.skin.FindStyle( "LevelSelectHomeButton" ) ) && guiEnabled && Active )
			{
				// Switch state immediately and start the slide to -1, make the intro sprites
				// opaque again, then fade the overlay in.
				state = GUIState.Home;
				target = -1.0f;
				
				for( int i = 0; i < introSprites.Length; ++i )
				{
					introSprites[ i ].color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
				}
				
				audio.PlayOneShot( buttonSound );
				StartCoroutine( TransitionToHome() );
			}
			
			Rect r = GUIMetrics.IsHandheld ? new Rect( GUIMetrics.Width - 599.0f, 55.0f, 544.0f, 174.0f ) : new Rect( GUIMetrics.Width - 508.0f, 55.0f, 453.0f, 145.0f );
			// Toggles between level select and customisation. Entering customisation always shows
			// the upgrades tab first, and returning uses the current page.
			if( GUI.Button( r, state == GUIState.LevelSelect ? "CUSTOMISE SHIP" : "GO TO ZONES", GUI.skin.GetStyle( "MapButton" ) ) && guiEnabled && Active )
			{
				audio.PlayOneShot( buttonSound );
				if( state == GUIState.LevelSelect )
				{
					state = GUIState.Customization;
					customising = true;
					target = -2.0f;
				}
				else
				{
					state = GUIState.LevelSelect;
					target = page;
				}
			}
			
			switch( state )
			{
			case GUIState.LevelSelect:
				// The arrow buttons are larger on handhelds and are hidden at the first and last
				// pages.
				float size = GUIMetrics.IsHandheld ? 192 : 128;
				if( page > 0 && GUI.Button( new Rect( 80.0f, GUIMetrics.Height - size - 80.0f, size, size ), string.Empty, GUI.skin.FindStyle( "ButtonPrevious" ) ) && guiEnabled && Active )
				{
					--page;
					audio.PlayOneShot( zoneSwoosh );
					target = page;
				}
							
				if( page < lastPage && GUI.Button( new Rect( GUIMetrics.Width - size - 80.0f, GUIMetrics.Height - size - 80.0f, size, size ), string.Empty, GUI.skin.FindStyle( "ButtonNext" ) ) && guiEnabled && Active )
				{
					++page;
					audio.PlayOneShot( zoneSwoosh );
					target = page;
				}
				break;
			case GUIState.Customization:
				break;
			}
			
			// Counters are shown in both level select and customisation.
			GUI.Label( new Rect( 400.0f, 100.0f, 570.0f, 100.0f ), "PARTS", GUI.skin.GetStyle( "Parts" ) );
			GUI.Label( new Rect( 400.0f, 100.0f, 570.0f, 100.0f ), GameState.instance.ObtainedParts + " of " + GameState.instance.TotalParts, GUI.skin.GetStyle( "OutOf" ) );
			GUI.Label( new Rect( 970.0f, 80.0f, 300.0f, 111.0f ), "x" + GameState.instance.Cogs, GUI.skin.GetStyle( "Cogs" ) );
			
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}
		
		// The overlay is drawn whenever introA > 0, including mid-fade, but its buttons need
		// guiEnabled, so they ignore clicks during transitions.
		if( introA > 0.0f )
		{
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, introA );
			GUI.Box( new Rect( 0.0f, 0.0f, GUIMetrics.Width, 514.0f ), logo, GUI.skin.GetStyle( "Logo" ) );
			GUI.BeginGroup( new Rect( (GUIMetrics.Width - 1000.0f) / 2.0f, (GUIMetrics.Height - 534.0f ) / 2.0f, 1000.0f, 707.0f ), string.Empty );
			
			Rect r0 = GUIMetrics.IsHandheld ? new Rect( 120.0f, 181.0f, 760.0f, 256.0f ) : new Rect( 246.0f, 181.0f, 507.0f, 171.0f );
			Rect r1 = GUIMetrics.IsHandheld ? new Rect( 120.0f, 451.0f, 760.0f, 256.0f ) : new Rect( 246.0f, 361.0f, 507.0f, 171.0f );
			
			if( GUI.Button( r0, "PLAY", GUI.skin.GetStyle( "HomeButtonTeal" ) ) && guiEnabled && Active )
			{
				audio.PlayOneShot( buttonSound );
				// The current page is passed so that leaving home returns to the zone last viewed.
				StartCoroutine( TransitionFromHome( GUIState.LevelSelect, page ) );
			}
			
			if( GUI.Button( r1, "SETTINGS", GUI.skin.GetStyle( "HomeButtonOrange" ) ) && guiEnabled && Active )
			{
				audio.PlayOneShot( buttonSound );
				settings.Show();
			}
			
			GUI.EndGroup();
			
			Rect introRect = GUIMetrics.IsHandheld ? new Rect( GUIMetrics.Width - 476.0f, GUIMetrics.Height - 353.0f, 444.0f, 321.0f ) : new Rect( GUIMetrics.Width - 328.0f, ( GUIMetrics.Height - 246.0f ), 296.0f, 214.0f );
			
			if( GUI.Button( introRect, string.Empty, GUI.skin.GetStyle( "PlayIntro" ) ) && guiEnabled && Active )
			{
				Handheld.PlayFullScreenMovie( "Intro.mp4", new Color( 0.0f, 0.0f, 0.0f, 1.0f ), FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );
			}
			
			GUI.color = new Color( 1.0f,1.0f, 1.0f, 1.0f );
		}
	}
	
	/// <summary>
	/// Waits 0.5 s while the view slides toward -1, then raises introA at 2 per second (about 0.5
	/// s) before re-enabling input.
	/// </summary>
	IEnumerator TransitionToHome()
	{		
		guiEnabled			= false;
		yield return new WaitForSeconds( 0.5f );
		
		while( introA < 1.0f )
		{	
			introA = Mathf.Min( 1.0f, introA + 2.0f * Time.deltaTime );		
			yield return null;
		}
		
		guiEnabled			= true;
	}
	
	/// <summary>
	/// Fades the overlay out at 1 per second, and only then sets state and target, so the slide
	/// starts once the overlay is gone. It then fades the intro sprites from alpha 1 to 0 over
	/// about a second.
	/// </summary>
	IEnumerator TransitionFromHome( GUIState to, float t )
	{		
		guiEnabled			= false;
		
		while( introA > 0.0f )
		{	
			introA = Mathf.Max( 0.0f, introA - Time.deltaTime );		
			yield return null;
		}
		
		state				= to;
		target				= t;
		
		float a				= 1.0f;		
		
		while( a > 0.0f )
		{
			a -= Time.deltaTime;
			
			for( int i = 0; i < introSprites.Length; ++i )
			{
				introSprites[ i ].color = new Color( 1.0f, 1.0f, 1.0f, a );
			}
			
			yield return null;
		}
		
		guiEnabled			= true;
	}
	
	enum GUIState
	{
		LevelSelect,
		Customization,
		Home
	}
		
	/// <summary>
	/// offset is guiV. The panel is placed at -2 * Width so it is visible at guiOffset -2, and the
	/// handheld pivot uses the same offset so scaling follows the slide. The matrix is reset at the
	/// end.
	/// </summary>
	void CustomisingGUI( float offset )
	{
		if( GUIMetrics.IsHandheld )
		{
			GUIUtility.ScaleAroundPivot( new Vector2( 1.25f, 1.25f ), new Vector2( 75.0f + 100.0f + offset - GUIMetrics.Width * 2.0f + 460.0f, ( GUIMetrics.Height - 957.0f) / 2.0f + 200.0f) );
		}
		
		GUI.BeginGroup( new Rect( 75.0f + 100.0f + offset - GUIMetrics.Width * 2.0f, ( GUIMetrics.Height - 957.0f) / 2.0f, 931.0f, 959.0f ) );
	
		if( customising )
		{
			// The unselected tab is a toggle: clicking it flips customising, which switches tabs
			// on the next frame.
			customising = GUI.Toggle( new Rect( 455.0f, 0.0f, 428.0f, 104.0f ), customising, string.Empty, GUI.skin.GetStyle( "PartsTabUnselected" ) );
			GUI.Box( new Rect( 0.0f, 0.0f, 462.0f, 104.0f ), string.Empty, GUI.skin.GetStyle( "CustomiseTab" ) ); 
			
			GUI.Box( new Rect( 1.0f, 104.0f, 931.0f, 855.0f ), string.Empty, GUI.skin.GetStyle( "CustomiseTabBackground" ) );
			// Content height uses a 284 px pitch minus the 10 px trailing gap; e.g. 4 upgrades
			// give 1126.
			customisingScrollOffset = DraggableScrollView( new Rect( 15.0f , 123.0f, 900.0f, 825.0f ), customisingScrollOffset, new Rect( 0.0f, 0.0f, 900, upgradeButtons.Length * 284 - 10 ), ref customisingDragging );
			
			// Discards horizontal drag so content scrolls vertically only.
			customisingScrollOffset.x = 0f;
			for( int i = 0; i < upgradeButtons.Length; ++i )
			{
				if( GUIUpgradeButton( i ) )
				{
					audio.PlayOneShot( purchaseSound );
					Purchase( i ); 
				}
			}
			// Closes the scroll view that DraggableScrollView opened.
			GUI.EndScrollView();			
		}
		else
		{
			customising = GUI.Toggle( new Rect( 0.0f, 0.0f, 462.0f, 104.0f ), customising, string.Empty, GUI.skin.GetStyle( "CustomiseTabUnselected" ) );
			GUI.Box( new Rect( 455.0f, 0.0f, 428.0f, 104.0f ), string.Empty, GUI.skin.GetStyle( "PartsTab" ) ); 
			
			GUI.Box( new Rect( 1.0f, 104.0f, 931.0f, 855.0f ), string.Empty, GUI.skin.GetStyle( "PartsTabBackground" ) );
			partsScrollOffset = DraggableScrollView( new Rect( 15.0f, 123.0f, 900.0f, 825.0f ), partsScrollOffset, new Rect( 0.0f, 0.0f, 900, partItems.Length * 298 ), ref partsDragging );
			partsScrollOffset.x = 0f;
			for( int i = 0; i < partItems.Length; ++i )
			{								
				GUIPartItem( i ); 
			}
			GUI.EndScrollView();				
		}
		
		GUI.EndGroup();
		
		GUI.matrix = GUIMetrics.Matrix;
	}
	
	
	/// <summary>
	/// Rows sit at a 284 px pitch. The method returns true only for an unpurchased, affordable
	/// upgrade whose BUY was clicked; an unaffordable cost shows in red with no button, and a
	/// purchased upgrade shows a tick.
	/// </summary>
	bool GUIUpgradeButton( int index )
	{
		bool ret = false;
		GUI.BeginGroup( new Rect( 20.0f, 10 + index * 284, 860, 264 ) );
		
		GUIMetrics.DrawSprite( new Rect( 0.0f, 0.0f, 264.0f, 264.0f ), upgradeButtons[ index ].icon );
		GUI.Label( new Rect( 264.0f, 0.0f, 332.0f , 264.0f ), upgradeButtons[ index ].name.ToUpper(), GUI.skin.GetStyle( "UpgradeButtonTitle" ) );
		GUI.Label( new Rect( 264.0f, 0.0f, 332.0f , 264.0f ), upgradeButtons[ index ].description, GUI.skin.GetStyle( "UpgradeButtonLabel" ) );
		
		if( !upgradeButtons[ index].purchased )
		{
			if( GameState.instance.Cogs >= upgradeButtons[ index].cost )
			{
				GUI.Label( new Rect( 620.0f, 16.0f, 216, 90 ), "" + upgradeButtons[ index ].cost, GUI.skin.GetStyle( "UpgradeButtonCost" ) );
				ret = GUI.Button( new Rect( 620.0f, 120.0f, 225.0f, 135.0f ), "BUY", GUI.skin.GetStyle( "UpgradeButtonBuy" ) );	
			}
			else
			{
				GUI.Label( new Rect( 620.0f, 16.0f, 216, 90 ), "" + upgradeButtons[ index ].cost, GUI.skin.GetStyle( "UpgradeButtonCostRed" ) );
			}
		}
		else
		{
			GUI.Box( new Rect( 720.0f, 90.0f, 90.0f, 90.0f ), string.Empty, GUI.skin.GetStyle( "CheckboxTicked" ) );
		}
		GUI.EndGroup();
		return ret;
	}
	
	/// <summary>
	/// Reads ownership from GameState.instance.Parts, not partItems[index].obtained. Rows use a 298
	/// px pitch, matching the content height in CustomisingGUI.
	/// </summary>
	void GUIPartItem( int index )
	{
		GUI.BeginGroup( new Rect( 20.0f , index * 298, 860, 264 ) );
		if( GameState.instance.Parts[ index ] )
		{
			GUIMetrics.DrawSprite( new Rect( 0.0f, 0.0f, 298, 298 ), partItems[ index ].icon );
			GUI.Label( new Rect( 264.0f, 0.0f, 432.0f , 264.0f ), partItems[ index ].name.ToUpper(), GUI.skin.GetStyle( "PartItemTitle" ) );
			GUI.Label( new Rect( 264.0f, 0.0f, 432.0f , 264.0f ), partItems[ index ].descriptionObtained, GUI.skin.GetStyle( "PartItemLabel" ) );
			GUI.Box( new Rect( 720.0f, 90.0f, 90.0f, 90.0f ), string.Empty, GUI.skin.GetStyle( "CheckboxTicked" ) );
		}
		else
		{
			GUIMetrics.DrawSprite( new Rect( 0.0f, 0.0f, 298, 298 ), partItems[ index ].disabledIcon );
			GUI.Label( new Rect( 264.0f, 0.0f, 432.0f , 264.0f ), partItems[ index ].name.ToUpper(), GUI.skin.GetStyle( "PartItemTitleDisabled" ) );
			GUI.Label( new Rect( 264.0f, 0.0f, 432.0f , 264.0f ), partItems[ index ].descriptionNeeded, GUI.skin.GetStyle( "PartItemLabelDisabled" ) );
			GUI.Box( new Rect( 720.0f, 90.0f, 90.0f, 90.0f ), string.Empty, GUI.skin.GetStyle( "CheckboxUnticked" ) );
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Adds touch-style dragging to a scroll view: a press inside the view starts a drag, drag
	/// deltas are subtracted so the content follows the pointer, and any release stops it. The
	/// caller must pair this with GUI.EndScrollView.
	/// </summary>
	Vector2 DraggableScrollView( Rect position, Vector2 guiOffset, Rect scrollView, ref bool dragging )
	{
		switch( Event.current.type )
		{
		case EventType.MouseDown:
			if(position.Contains( Event.current.mousePosition ) )
			{
				dragging = true;
			}
			break;
		case EventType.MouseDrag:
			if( dragging )
			{
				guiOffset -= Event.current.delta;
			}
			break;
		case EventType.MouseUp:
			dragging = false;
			break;
		}
		return GUI.BeginScrollView( position, guiOffset, scrollView );
	}
	
	/// <summary>
	/// Inspector data per upgrade. Awake overwrites purchased from the save, and Purchase sets it.
	/// </summary>
	[System.Serializable]
	public class UpgradeButton
	{
		public string 	name;
		[TextArea( 3, 5 )]
		public string 	description;
		public Sprite icon;
		public int		cost;
		public bool		purchased;
	}
	
	[System.Serializable]
	public class PartItem
	{
		public string	name;
		[TextArea( 3, 5 )]
		public string 	descriptionObtained;
		[TextArea( 3, 5 )]
		public string 	descriptionNeeded;
		public bool		obtained;
		public Sprite icon;
		public Sprite disabledIcon;
	}
	
	/// <summary>
	/// Its fields feed the LevelSelectButton constructor in Awake.
	/// </summary>
	[System.Serializable]
	public class Level
	{
		public Sprite	sprite;
		public string	part;
		[TextArea( 3, 5 )]
		public string	description;	
		public Sprite	icon;	
		public int		cogCount;
	}
	
	/// <summary>
	/// Called only after GUIUpgradeButton has confirmed the upgrade is unpurchased and affordable.
	/// It applies the upgrade to the ship, marks it bought, deducts the cost and refreshes the ship
	/// sprites.
	/// </summary>
	void Purchase( int upgrade )
	{
		ship.Upgrade( upgrade, true );
		upgradeButtons[ upgrade ].purchased = true;
		GameState.instance.DeductCogs( upgradeButtons[ upgrade ].cost );
		ship.UpdateSprites();
	}
}
