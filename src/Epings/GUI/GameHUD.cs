/*
 * Runs the in-game heads-up display: it keeps the player's cash, the count of epings saved against
 * the number required, and a countdown timer, and it draws them with sliding sidebars that hold
 * device buttons. Each frame the caller is expected to run Update (timer, slide animation,
 * affordability), UpdateButtonState with the mouse (only acted on once the sidebars are fully
 * open) and Draw. GameHUDButton turns a press on a sidebar button and a later press on the field
 * into a device-drop callback carrying a grid-snapped position, cost, strength and radius. Init
 * rebuilds the buttons from InitialLevelInfo, which must be assigned before Init and OpenSidebars
 * give a level its devices.
 */
using System;
using System.Collections.Generic;
using Epings.Core;
using Fenlenia.Verlet;
using Fenlenia;
using System.Drawing.Drawing2D;

namespace Epings.GUI
{
	/// <summary>
	/// This class manages all of the In Game Hud objects
	/// </summary>
	public class GameHUD
	{
        /// <summary>
        /// Delegate function for when all the epings are saved
        /// </summary>
        public delegate void GameEpingsAllSaved();
        /// <summary>
        /// Invoked by Update when the countdown reaches zero; unlike the all-saved callback it is
        /// not cleared after firing.
        /// </summary>
        public delegate void GameTimeRanOut();

		public String CashText;
		/// <summary>
		/// Current cash. Button affordability is compared against it, and Update clamps it to 0
		/// once it drops to zero or below.
		/// </summary>
		public int CashValue;
		/// <summary>
		/// Read by Init only when InitialLevelInfo is null, so SetStartCash must run before that
		/// Init to have any effect.
		/// </summary>
		private int m_cashStartValue;

		/// <summary>
		/// Number of epings the level requires; IncSaved raises it and IncEpingsTotalSaved never
		/// counts past it.
		/// </summary>
		public int EpingsSavedValue;
		public int EpingsTotalSaved;
		public int EpingsTotalDied;

		private CPointBase m_cashTextPosition;
		private CPointBase m_epingTitleTextPosition;
		private CPointBase m_timeRemainingPosition;

        private CPointBase m_epingsSavedTextPosition;

		private bool m_hudUp;
		/// <summary>
		/// Slide progress of the sidebars, kept between 0 (closed) and 1 (open) by Update; buttons
		/// react and draw only at 1.
		/// </summary>
		private float m_openValue;
		/// <summary>
		/// Progress units per second, so a full 0-to-1 slide takes 0.25 s.
		/// </summary>
		private float m_openSpeed = 4.0f;

		private CVerletSystemBase m_physicsSystem;

        /// <summary>
        /// Remaining time in seconds, loaded from the level by Init and counted down in Update.
        /// </summary>
        private float m_timeLeft;

        /// <summary>
        /// Stays null until the caller assigns it; the constructor's Init therefore runs with no
        /// level, and OpenSidebars dereferences it without a null check.
        /// </summary>
        public LevelLayout.LevelInformation InitialLevelInfo = null;

		/// <summary>
		/// Cleared by IncEpingsTotalSaved right after it is invoked, so it fires at most once until
		/// it is set again.
		/// </summary>
		private GameEpingsAllSaved m_epingsAllSavedCallback;
        private GameTimeRanOut _epingsTimeRanOutCallback;

		#region Button Pens
		/// <summary>
		/// Outline pen and fill brush for the three sliding sidebar ellipses drawn in Draw.
		/// </summary>
		System.Drawing.Pen yellowPen = new System.Drawing.Pen(System.Drawing.Color.Yellow, 2.0f);
		System.Drawing.Brush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        #endregion

		#region Buttons
		/// <summary>
		/// Rebuilt from scratch by each Init call, which drops any selection or size upgrade held
		/// by the old buttons.
		/// </summary>
		List<GameHUDButton> m_buttons;
		/// <summary>
		/// Kept so Init can hand the same callbacks to every button it rebuilds.
		/// </summary>
		GameHUDButton.GameHUDButtonDeviceDropCallback _deviceDropCallback;
		GameHUDButton.GameHUDMenuButtonClickCallback _menuClickCallback;

		/// <summary>
		/// GameHUDButton
		///		This is an internal class to the GameHUD class. It manages that button
		///		representation of the Draggable Device in the HUD class.
		/// </summary>
		public class GameHUDButton
		{
			#region Delegates

			/// <summary>
			/// multiplier here is the device's speed or strength as a float, size is the preview
			/// radius and position is the grid-snapped cursor point.
			/// </summary>
			public delegate void GameHUDButtonDeviceDropCallback(GAME_HUD_BUTTON_TYPE buttonType, int cost, float multiplier, float size, CPointBase position);
			public delegate void GameHUDMenuButtonClickCallback(GAME_HUD_BUTTON_TYPE buttonType);

			#endregion; 

			#region Enums

			/// <summary>
			/// SetType builds an icon only for SPINNER, GRAVITY_FIELD, ANTI_MISSILE_TURRET, DELETE
			/// and RESTART_LEVEL; for any other value m_buttonType keeps its default BUTTON_NONE.
			/// </summary>
			public enum GAME_HUD_BUTTON_TYPE
			{
				BUTTON_NONE,
				BUTTON_SPINNER,
				BUTTON_GRAVITY_FIELD,
				BUTTON_EPING_CANNON,
				BUTTON_DEFENSIVE_SHIELD,
				BUTTON_MISSILE_RADAR,
				BUTTON_ANTI_MISSILE_TURRET,
				BUTTON_DELETE,
				BUTTON_RESTART_LEVEL,
			}

			#endregion;

			#region Constants
			/// <summary>
			/// IncSize grows the radius by 20 up to 100 and adds 20 times the multiplier to the
			/// cost for each step it takes.
			/// </summary>
			const float MAX_HUD_ITEM_RADIUS = 100.0f;
			const float STEP_HUD_ITEM_RADIUS = 20.0f;
			const int STEP_COST_PRICE = 20;
			#endregion;

			#region Public Members
			/// <summary>
			/// Assigned only inside SetType, so Update, Draw and GetButtonState switch on the type
			/// SetType accepted.
			/// </summary>
			public GAME_HUD_BUTTON_TYPE m_buttonType;
			/// <summary>
			/// Kept between 1 and 3 by SetMultiplier, UpgradeMultiplier and DegradeMultiplier.
			/// </summary>
			public int m_multiplier;
			/// <summary>
			/// Radius used for the drag preview and passed to the drop callback; reset to 40% of
			/// the button width (20) on each press.
			/// </summary>
			public float m_size;

			/// <summary>
			/// Set from the level's device flags; an unavailable button ignores input in
			/// GetButtonState and is drawn with the gray pen.
			/// </summary>
			bool _available;

			/// <summary>
			/// Top-left corner of the button; Draw and the hit test treat it as a corner, not a
			/// centre.
			/// </summary>
			public CPointBase m_buttonPosition;
			public CPointBase m_buttonSize;
			BUTTON_STATE m_state;

			/// <summary>
			/// Icon objects built by SetType: a level object for gravity and anti-missile buttons,
			/// a rotating obstacle for spinners.
			/// </summary>
			LevelObject m_levelObject;
			CVerletObstacle m_obstacleObject;

			CVerletSystemBase m_physicsSystem;
			/// <summary>
			/// Grid-snapped cursor position; Draw shows a drag preview only while it is non-null,
			/// and Deselect and a drop clear it.
			/// </summary>
			CPointBase m_lastMousePos;

			/// <summary>
			/// True from a successful press on the button until a drop elsewhere or a Deselect.
			/// </summary>
			bool m_hasSelection;
            /// <summary>
            /// Affordability flag recomputed from cash by UpdateButtonStateViaCashUpdate.
            /// </summary>
            bool m_isSelectable = true;

			/// <summary>
			/// Negates the spinner's rotation speed both for the icon and for the value sent on
			/// drop.
			/// </summary>
			bool m_inverted;

			/// <summary>
			/// m_dropCost is the current price including size steps; m_originalCost is the base
			/// price restored after each drop.
			/// </summary>
			int m_dropCost;
			int m_originalCost;


			GameHUDButtonDeviceDropCallback m_deviceDropCallback;
			GameHUDMenuButtonClickCallback m_menuButtonClickCallback;

			#endregion;

			#region Private Members
			System.Drawing.Bitmap m_image;

			System.Drawing.Pen m_buttonNormalPen = new System.Drawing.Pen(new HatchBrush(HatchStyle.NarrowHorizontal, System.Drawing.Color.Yellow), 2.0f);
			System.Drawing.Pen m_buttonMouseOverPen = new System.Drawing.Pen(new HatchBrush(HatchStyle.NarrowHorizontal, System.Drawing.Color.Blue), 2.0f);
			System.Drawing.Pen m_buttonSelectedPen = new System.Drawing.Pen(new HatchBrush(HatchStyle.NarrowHorizontal, System.Drawing.Color.Red), 2.0f);
			System.Drawing.Pen m_buttonNonSelectablePen = new System.Drawing.Pen(new HatchBrush(HatchStyle.NarrowHorizontal, System.Drawing.Color.Gray), 2.0f);
			System.Drawing.Pen m_spinnerPen = new System.Drawing.Pen(System.Drawing.Color.Red, 1.0f);

			System.Drawing.SolidBrush yellowBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);
			System.Drawing.Font textFont = new System.Drawing.Font("Arial", 16);
			#endregion;

			#region Standard Constructors
			/// <summary>
			/// The three constructors differ only in the menu callback and the inverted flag. Cost
			/// is set first so the original price is captured, and SetType runs last because it
			/// reads m_multiplier, m_inverted and the button geometry.
			/// </summary>
			public GameHUDButton(CVerletSystemBase physicsSystem, GAME_HUD_BUTTON_TYPE type, int cost, int multiplier, CPointBase position, GameHUDButtonDeviceDropCallback deviceDropCallback, bool available)
			{
				m_physicsSystem = physicsSystem;
				m_deviceDropCallback = deviceDropCallback;
				m_menuButtonClickCallback = null;
				m_buttonPosition = position;
				m_buttonSize = new CPointBase(50.0f, 50.0f);
				_available = available;

				Cost = cost;

				SetMultiplier(multiplier);
				SetType(type);
			}

			/// <summary>
			/// Used for buttons that report a click through the menu callback instead of a drop, as
			/// the restart button does.
			/// </summary>
			public GameHUDButton(CVerletSystemBase physicsSystem, GAME_HUD_BUTTON_TYPE type, int cost, int multiplier, CPointBase position, GameHUDButtonDeviceDropCallback deviceDropCallback, GameHUDMenuButtonClickCallback menuButtonClickCallback, bool available)
			{
				m_physicsSystem = physicsSystem;
				m_deviceDropCallback = deviceDropCallback;
				m_menuButtonClickCallback = menuButtonClickCallback;
				m_buttonPosition = position;
				m_buttonSize = new CPointBase(50.0f, 50.0f);
				_available = available;

				Cost = cost;

				SetMultiplier(multiplier);
				SetType(type);
			}

			/// <summary>
			/// Sets m_inverted before SetType so the spinner icon is built already turning the
			/// reverse way.
			/// </summary>
			public GameHUDButton(CVerletSystemBase physicsSystem, GAME_HUD_BUTTON_TYPE type, int cost, int multiplier, CPointBase position, GameHUDButtonDeviceDropCallback deviceDropCallback, bool inverted, bool available)
			{
				m_physicsSystem = physicsSystem;
				m_deviceDropCallback = deviceDropCallback;
				m_menuButtonClickCallback = null;
				m_buttonPosition = position;
				m_buttonSize = new CPointBase(50.0f, 50.0f);
				_available = available;

				Cost = cost;

				m_inverted = inverted;

				SetMultiplier(multiplier);
				SetType(type);
			}

			#endregion;

			#region Private Functions
			/// <summary>
			/// Builds the icon for the given type centred in the button: spinner and field/turret
			/// icons get radius 20 (40% of 50) and the same speed or strength formula the drop
			/// callback later sends, while delete and restart get a 64×64 bitmap that Draw scales
			/// into the button. Unhandled types leave the button unchanged.
			/// </summary>
			public void SetType(GAME_HUD_BUTTON_TYPE type)
			{
				switch (type)
				{
					case GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER:
						{
							m_obstacleObject = new CVerletObstacle();

							// The spinner sits in the centre of the button. The icon radius is
							// 40% of the button width, which is 20 for a 50×50 button.
							CPointBase spinnerPosition = new CPointBase(m_buttonPosition.x + m_buttonSize.x * 0.5f, m_buttonPosition.y + m_buttonSize.y * 0.5f);
							m_size = m_buttonSize.x * 0.4f;

							// Speed is multiplier × 5, negated when inverted, e.g. multiplier 2
							// inverted gives -10; GetButtonState sends the same value on drop so
							// the icon matches the placed spinner.
							m_obstacleObject.CreateCircleRotating(spinnerPosition, m_size, m_multiplier * 5.0f * (m_inverted ? -1.0f : 1.0f), OBSTACLE_ATTRIBUTES.OBSTACLE_COLLIDABLE | OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE);

							m_buttonType = type;
						}
						break;
					case GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD:
						{
							CPointBase gravFieldPosition = new CPointBase(m_buttonPosition.x + m_buttonSize.x * 0.5f, m_buttonPosition.y + m_buttonSize.y * 0.5f);

							m_levelObject = new LevelObject(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, gravFieldPosition);

							m_size = m_buttonSize.x * 0.4f;

							m_levelObject.SetRange(m_size);
							// Strength is 30 per multiplier level, e.g. 60 for multiplier 2,
							// matching what the drop callback receives.
							m_levelObject.SetStrength(m_multiplier*30.0f);

							m_buttonType = type;
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET:
						{
							CPointBase antiMissilePosition = new CPointBase(m_buttonPosition.x + m_buttonSize.x * 0.5f, m_buttonPosition.y + m_buttonSize.y * 0.5f);

							m_levelObject = new LevelObject(LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET, antiMissilePosition);

							m_size = m_buttonSize.x * 0.4f;

							m_levelObject.SetRange(m_size);
							m_levelObject.SetStrength(m_multiplier * 30.0f);

							m_buttonType = type;
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_DELETE:
						{
							// The bitmap is drawn into the 50×50 button rectangle in Draw, so this
							// 64×64 image is scaled down.
							m_image = new System.Drawing.Bitmap(64, 64);

							using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(m_image))
							using (System.Drawing.Pen redPen = new System.Drawing.Pen(System.Drawing.Color.Red, 3.0f))
							using (System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, 3.0f))
							{
								g.Clear(System.Drawing.Color.Transparent);
								g.DrawLine(redPen, 2, 2, 61, 61);
								g.DrawLine(redPen, 61, 2, 2, 61);
								g.DrawRectangle(blackPen, 30, 30, 3, 3);
							}

							m_buttonType = type;
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL:
						{
							m_image = new System.Drawing.Bitmap(64, 64);

							using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(m_image))
							{
								g.Clear(System.Drawing.Color.Transparent);
								// The render helper keeps a global font and brush, so they are
								// saved and restored around the label to leave other text
								// unaffected.
								CFenleniaRenderUtil.SaveFontState();

								CFenleniaRenderUtil.SetTextFont("Arial", 14);
								CFenleniaRenderUtil.SetTextBrush(System.Drawing.Color.Yellow);
								CFenleniaRenderUtil.DrawString(g, new CPointBase(-4, 20), StringHelper.Get("GameHudButtonRestartLevel"));

								CFenleniaRenderUtil.RestoreFontState();
							}
		
							m_buttonType = type;
						}
						break;

				}
			}

			/// <summary>
			/// Only the spinner icon has motion to advance; other button types do nothing here.
			/// </summary>
			public void Update(float deltaTime)
			{
				switch (m_buttonType)
				{
					case GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER:
						{
							if (m_obstacleObject != null)
							{
								m_obstacleObject.Update(deltaTime);
							}
						}
						break;
				}
			}

			/// <summary>
			/// Draws the tooltip only while the cursor hovers. Bottom buttons (delete, restart)
			/// centre it above the button using the measured width, left-side buttons place it to
			/// the right, right-side buttons right-align it to the left; each is a translucent
			/// black shadow offset 2 px followed by yellow text.
			/// </summary>
			public void DrawTooltip(System.Drawing.Graphics g, string tooltip)
			{
				if (m_state == BUTTON_STATE.BS_MOUSEOVER)
				{
					CFenleniaRenderUtil.SaveFontState();
					CFenleniaRenderUtil.SetTextFont("Arial", 12);

					//get width of string
					float tooltipWidth = g.MeasureString(tooltip, CFenleniaRenderUtil.GetTextFont(), new System.Drawing.SizeF(200.0f, 12.0f)).Width;

					if (m_buttonType == GAME_HUD_BUTTON_TYPE.BUTTON_DELETE || m_buttonType == GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL)
					{
						//Reverse shadow effect
						CFenleniaRenderUtil.DrawString(g, new CPointBase(m_buttonPosition.x + m_buttonSize.x * 0.5f - tooltipWidth * 0.5f + 2.0f, m_buttonPosition.y - 28.0f), tooltip, System.Drawing.Color.FromArgb(192, System.Drawing.Color.Black));
						CFenleniaRenderUtil.DrawString(g, new CPointBase(m_buttonPosition.x + m_buttonSize.x * 0.5f - tooltipWidth * 0.5f, m_buttonPosition.y - 30.0f), tooltip, System.Drawing.Color.Yellow);
					}
					else if (m_buttonPosition.x < 400.0f)
					{
						//Reverse shadow effect
						CFenleniaRenderUtil.DrawString(g, new CPointBase(m_buttonPosition.x + m_buttonSize.x + 12.0f + 2.0f, m_buttonPosition.y + m_buttonSize.y * 0.5f - 8.0f), tooltip, System.Drawing.Color.FromArgb(192, System.Drawing.Color.Black));
						CFenleniaRenderUtil.DrawString(g, new CPointBase(m_buttonPosition.x + m_buttonSize.x + 12.0f, m_buttonPosition.y + m_buttonSize.y * 0.5f - 10.0f), tooltip, System.Drawing.Color.Yellow);
					}
					else
					{
						CFenleniaRenderUtil.DrawStringRightAlign(g, new CPointBase(m_buttonPosition.x - 10.0f, m_buttonPosition.y + m_buttonSize.y * 0.5f - 8.0f), tooltip, System.Drawing.Color.FromArgb(192, System.Drawing.Color.Black));
						CFenleniaRenderUtil.DrawStringRightAlign(g, new CPointBase(m_buttonPosition.x - 12.0f, m_buttonPosition.y + m_buttonSize.y * 0.5f - 10.0f), tooltip, System.Drawing.Color.Yellow);
					}

					CFenleniaRenderUtil.RestoreFontState();
				}
			}

			/// <summary>
			/// Draws the border in the pen for the current state, then the type's icon and tooltip,
			/// and while the button is held with a known cursor position, a preview of the device
			/// at the cursor with its cost. Multipliers other than 1 or 2 get no tooltip.
			/// </summary>
			public void Draw(System.Drawing.Graphics g, List<LevelObject> objList)
			{
				System.Drawing.Pen p = GetPenViaState();
				g.DrawRectangle(p, m_buttonPosition.x, m_buttonPosition.y, m_buttonSize.x, m_buttonSize.y);

				switch (m_buttonType)
				{
					case GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER:
						{
							if (m_obstacleObject != null)
							{
								m_obstacleObject.DrawStatic(g);
								m_obstacleObject.Draw(g);
							}

							if (m_multiplier == 1)
							{
								if (m_inverted)
								{
									this.DrawTooltip(g, "Left Spinner");
								}
								else
								{
									this.DrawTooltip(g, "Right Spinner");
								}
							}
							else if (m_multiplier == 2)
							{
								if (m_inverted)
								{
									this.DrawTooltip(g, "Left Fast Spinner");
								}
								else
								{
									this.DrawTooltip(g, "Right Fast Spinner");
								}
							}

							// The preview reuses the button's own icon object: its position and
							// radius are swapped to the cursor and m_size, drawn, and swapped
							// back, so the icon in the button does not move.
							if (this.m_state == BUTTON_STATE.BS_MOUSEDOWN && m_lastMousePos != null)
							{
								// store the original position/size and load up new values
								CPointBase oldPosition = m_obstacleObject.m_position;
								float oldSize = m_obstacleObject.m_radius;

								m_obstacleObject.m_position = m_lastMousePos;
								m_obstacleObject.m_radius = m_size;

								// we have the previous values stored, now we draw what we want
								m_obstacleObject.DrawStatic(g);
								m_obstacleObject.Draw(g);

								// load up the proper values now...
								m_obstacleObject.m_radius = oldSize;
								m_obstacleObject.m_position = oldPosition;

								// Cost label sits m_size pixels right and down from the cursor, so
								// it clears the preview circle as the radius grows.
								CPointBase drawCost = new CPointBase(m_lastMousePos.x + m_size, m_lastMousePos.y + m_size);
								g.DrawString(string.Format(StringHelper.Get("GameHudCostDisplay"), this.Cost), this.textFont, this.yellowBrush, drawCost.x, drawCost.y);
							}
						}
						break;
					case GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD:
						{
							if (m_levelObject != null)
							{
								m_levelObject.DrawStatic(g);
								m_levelObject.Draw(g);
							}

							if (m_multiplier == 1)
							{
								this.DrawTooltip(g, "Gravity Field");
							}
							else if (m_multiplier == 2)
							{
								this.DrawTooltip(g, "Strong Gravity Field");
							}

							if (this.m_state == BUTTON_STATE.BS_MOUSEDOWN && m_lastMousePos != null)
							{
								// store the original position/size and load up new values
								CPointBase oldPosition = m_levelObject.m_position;
								float oldSize = m_levelObject.m_range;

								m_levelObject.m_position = m_lastMousePos;
								// Range is set through SetRange both ways, so the restored value
								// goes through the same setter as the preview value.
								m_levelObject.SetRange(m_size);

								// we have the previous values stored, now we draw what we want
								m_levelObject.Draw(g);
								m_levelObject.DrawStatic(g);

								// load up the proper values now...
								m_levelObject.SetRange(oldSize);
								m_levelObject.m_position = oldPosition;

								CPointBase drawCost = new CPointBase(m_lastMousePos.x + m_size, m_lastMousePos.y + m_size);
								g.DrawString(string.Format(StringHelper.Get("GameHudCostDisplay"), this.Cost), this.textFont, this.yellowBrush, drawCost.x, drawCost.y);
							}
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET:
						{
							if (m_levelObject != null)
							{
								m_levelObject.DrawStatic(g);
								m_levelObject.Draw(g);
							}

							if (m_multiplier == 1)
							{
								this.DrawTooltip(g, "Anti Missile Turret");
							}
							else if (m_multiplier == 2)
							{
								this.DrawTooltip(g, "Strong Anti Missile Turret");
							}

							if (this.m_state == BUTTON_STATE.BS_MOUSEDOWN && m_lastMousePos != null)
							{
								// store the original position/size and load up new values
								CPointBase oldPosition = m_levelObject.m_position;
								float oldSize = m_levelObject.m_range;

								m_levelObject.m_position = m_lastMousePos;
								m_levelObject.SetRange(m_size);

								// we have the previous values stored, now we draw what we want
								m_levelObject.Draw(g);
								m_levelObject.DrawStatic(g);

								// load up the proper values now...
								m_levelObject.SetRange(oldSize);
								m_levelObject.m_position = oldPosition;

								CPointBase drawCost = new CPointBase(m_lastMousePos.x + m_size, m_lastMousePos.y + m_size);
								g.DrawString(string.Format(StringHelper.Get("GameHudCostDisplay"), this.Cost), this.textFont, this.yellowBrush, drawCost.x, drawCost.y);
							}
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_DELETE:
						{
							g.DrawImage(m_image, m_buttonPosition.x + 1.0f, m_buttonPosition.y + 1.0f, m_buttonSize.x, m_buttonSize.y);
							this.DrawTooltip(g, "Delete");

							if (this.m_state == BUTTON_STATE.BS_MOUSEDOWN && m_lastMousePos != null)
							{
								// The delete image is centred on the cursor at m_size × m_size.
								CPointBase position = new CPointBase(m_lastMousePos.x - m_size * 0.5f, m_lastMousePos.y - m_size * 0.5f);
								g.DrawImage(m_image, position.x + 1.0f, position.y + 1.0f, m_size, m_size);

								// User-placed physics obstacles are checked before level objects;
								// the cost label appears only when something is under the cursor.
								CVerletObstacle obstacleObject = FindObstacleHoveredOver();

								if (obstacleObject != null)
								{
									obstacleObject.DrawHighlight(g);
									g.DrawString(string.Format(StringHelper.Get("GameHudCostDisplay"), this.Cost), this.textFont, this.yellowBrush, m_lastMousePos.x + m_size, m_lastMousePos.y + m_size);
								}
								else
								{
									LevelObject levelObject = FindObjectHoveredOver(objList);

									if (levelObject != null)
									{
										levelObject.DrawHighlight(g);
										g.DrawString(string.Format(StringHelper.Get("GameHudCostDisplay"), this.Cost), this.textFont, this.yellowBrush, m_lastMousePos.x + m_size, m_lastMousePos.y + m_size);
									}
								}
							}
						}
						break;

					case GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL:
						{
							g.DrawImage(m_image, m_buttonPosition.x + 1.0f, m_buttonPosition.y + 1.0f, m_buttonSize.x, m_buttonSize.y);
							this.DrawTooltip(g, "Restart Level");

						}
						break;

				}
			}

			/// <summary>
			/// Returns the first user-placed gravity turret, missile turret or anti-missile turret
			/// whose range circle contains the snapped cursor. The loop stops at the first entry
			/// that is not user-placed, so only objects listed before any such entry are tested;
			/// null means nothing matched.
			/// </summary>
			public LevelObject FindObjectHoveredOver(List<LevelObject> objList)
			{
				foreach (LevelObject obj in objList)
				{
					if (!obj._userPlaced)
					{
						break;
					}

					switch (obj.m_type)
					{
						case LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
							{
								if (CFenleniaCollisionUtil.PointCircleCollideFast(m_lastMousePos, obj.m_position, obj.m_range) == POINT_CLASSIFICATION.INSIDE)
								{
									return obj;
								}
							}
							break;
						case LevelObject.OBJECT_TYPE.MISSILE_TURRET:
							{
								if (CFenleniaCollisionUtil.PointCircleCollideFast(m_lastMousePos, obj.m_position, obj.m_range) == POINT_CLASSIFICATION.INSIDE)
								{
									return obj;
								}
							}
							break;
						case LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET:
							{
								if (CFenleniaCollisionUtil.PointCircleCollideFast(m_lastMousePos, obj.m_position, obj.m_range) == POINT_CLASSIFICATION.INSIDE)
								{
									return obj;
								}
							}
							break;
					}
				}
				return null;
			}

			/// <summary>
			/// Scans the physics system's obstacles for one that is visible, not hidden,
			/// initialised and user-placed, and whose circle (by radius) or box (by position and
			/// size) contains the snapped cursor; the first match wins, other shapes are skipped.
			/// </summary>
			public CVerletObstacle FindObstacleHoveredOver()
			{
				foreach (CVerletObstacle ob in m_physicsSystem.GetObstacleList())
				{
					if (!ob.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN) &&
						ob.m_obstacleType != OBSTACLE_TYPE.OBSTACLE_NOT_INITIALIZED &&
						ob.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE) &&
						ob.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_USER_PLACED))
					{
						switch (ob.m_obstacleType)
						{
							case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
								{
									if (CFenleniaCollisionUtil.PointCircleCollideFast(m_lastMousePos, ob.m_position, ob.m_radius) == POINT_CLASSIFICATION.INSIDE)
									{
										return ob;
									}
								}
								break;
							case OBSTACLE_TYPE.OBSTACLE_BOX:
								{
									if (CFenleniaCollisionUtil.PointBoxCollide(m_lastMousePos, ob.m_position, ob.m_size) == POINT_CLASSIFICATION.INSIDE)
									{
										return ob;
									}
								}
								break;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Selectable exactly when Cost does not exceed cash, e.g. cost 60 with cash 59 turns
			/// the button gray.
			/// </summary>
			public void UpdateButtonStateViaCashUpdate(int cash)
			{
				if (Cost > cash)
				{
					m_isSelectable = false;
				}
				else
				{
					m_isSelectable = true;
				}
			}

			/// <summary>
			/// Per-frame input handler. A press inside an affordable button selects it (state
			/// MOUSEDOWN, radius reset to 20); a later press outside while selected fires the drop
			/// callback and resets the button. Hovering without a selection gives MOUSEOVER, and
			/// leaving returns to NORMAL. Restart instead fires the menu callback at once.
			/// </summary>
			public BUTTON_STATE GetButtonState(CPointBase mousePos, bool mousePressed, int cash)
			{
				// Buttons the player cannot afford, or that the level does not offer, keep their last
				// state and do not track the cursor, so no drop preview or drop can start.
				if (m_buttonPosition == null || m_buttonSize == null || m_isSelectable == false || _available == false)
				{
					return this.m_state;
				}

				// Snapped to the game grid so previews and drops land on grid points.
				m_lastMousePos = GameGrid.GetGridPointAtPositionStatic(mousePos);

				// Cursor is in the button
				if (CFenleniaCollisionUtil.PointBoxCornerCollide(mousePos, m_buttonPosition, m_buttonSize) == POINT_CLASSIFICATION.INSIDE)
				{
					if (mousePressed)
					{
						//make sure we're able to 'buy' the device
						if (cash < Cost)
						{
							// Returns NORMAL without touching m_state, so no selection starts when
							// the player cannot pay.
							return BUTTON_STATE.BS_NORMAL;
						}

						SoundManager.Instance().PlaySound("./sfx/mouse_over.ogg");
						m_state = BUTTON_STATE.BS_MOUSEDOWN;
						m_size = m_buttonSize.x * 0.4f;
						m_hasSelection = true;

						if (m_menuButtonClickCallback != null)
						{
							switch (m_buttonType)
							{
								case GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL:
									{
										Deselect();
										// Deselect runs first so the restart button is no longer
										// selected when the menu callback acts.
										m_menuButtonClickCallback(m_buttonType);
									}
									break;
							}
						}
					}
					else if (m_state != BUTTON_STATE.BS_MOUSEOVER && !m_hasSelection)
					{
						// The state check plays the hover sound once on entry, not every frame the
						// cursor stays inside.
						m_state = BUTTON_STATE.BS_MOUSEOVER;
						SoundManager.Instance().PlaySound("./sfx/level_up.ogg");
					}
				}
				else
				{
					// A button in MOUSEDOWN keeps its selection when the cursor leaves, which is
					// what lets the player carry the device onto the field.
					if (m_state != BUTTON_STATE.BS_MOUSEDOWN && !mousePressed)
					{
						m_hasSelection = false;
					}

					if (m_hasSelection && m_lastMousePos != null)
					{
						if (mousePressed)
						{
							if (m_deviceDropCallback != null)
							{
								switch (m_buttonType)
								{
									case GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER:
										// Same speed as the spinner icon, e.g. multiplier 1 not
										// inverted sends 5 with m_size as radius.
										this.m_deviceDropCallback(m_buttonType, this.Cost, m_multiplier * 5.0f * (m_inverted ? -1.0f : 1.0f), m_size, m_lastMousePos);
										break;

									case GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD:
										this.m_deviceDropCallback(m_buttonType, this.Cost, m_multiplier * 30.0f, m_size, m_lastMousePos);
										break;

									case GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET:
										this.m_deviceDropCallback(m_buttonType, this.Cost, m_multiplier * 30.0f, m_size, m_lastMousePos);
										break;

									case GAME_HUD_BUTTON_TYPE.BUTTON_DELETE:
										// Delete uses the same argument shape; the callback
										// decides what multiplier and size mean for it.
										this.m_deviceDropCallback(m_buttonType, this.Cost, m_multiplier * 30.0f, m_size, m_lastMousePos);
										break;
								}
							}

							// Restores the base price so size steps bought for this drop do not
							// carry into the next pick.
							this.Cost = m_originalCost;
							m_lastMousePos = null;
							m_hasSelection = false;
							m_state = BUTTON_STATE.BS_NORMAL;
						}
					}
					
					if(!m_hasSelection && m_state == BUTTON_STATE.BS_MOUSEOVER)
					{
						m_state = BUTTON_STATE.BS_NORMAL;
					}
				}

				return m_state;
			}

			/// <summary>
			/// Deselect this Game HUD Button
			/// </summary>
			public void Deselect()
			{
				// Clearing the cursor position also stops Draw's preview, which needs it non-null.
				m_lastMousePos = null;
				m_hasSelection = false;
				m_state = BUTTON_STATE.BS_NORMAL;
			}

            /// <summary>
            /// Unlike Deselect it leaves m_state alone, and GameHUD.Update recomputes
            /// m_isSelectable from cash every frame, which overrides this.
            /// </summary>
            public void Unselectable()
            {
                m_lastMousePos = null;
                m_hasSelection = false;
                m_isSelectable = false;
            }

            public void Selectable()
            {
                m_lastMousePos = null;
                // Does not touch m_hasSelection, so a held selection survives.
                m_isSelectable = true;
            }

			/// <summary>
			/// Example with multiplier 2: 20→40→60→80→100 adds 40 each step; from 100 the step
			/// clamps back to 100 and costs nothing.
			/// </summary>
			public void IncSize()
			{
				m_size += STEP_HUD_ITEM_RADIUS;
				if (m_size > MAX_HUD_ITEM_RADIUS)
				{
					m_size = MAX_HUD_ITEM_RADIUS;
				}
				else
				{
					this.Cost += STEP_COST_PRICE * m_multiplier;
				}
			}

			/// <summary>
			/// Radius floor is 20 (40% of a 50-wide button); e.g. 40→20 refunds a step, while 20
			/// clamps back to 20 with no refund.
			/// </summary>
			public void DecSize()
			{
				m_size -= STEP_HUD_ITEM_RADIUS;
				if (m_size < m_buttonSize.x * 0.4f)
				{
					m_size = m_buttonSize.x * 0.4f;
				}
				else
				{
					this.Cost -= STEP_COST_PRICE * m_multiplier;
				}
			}

			public System.Drawing.Pen GetPenViaState()
			{
				// Gray wins over every state, so an unaffordable or unavailable button never looks
				// hovered or selected.
				if (!m_isSelectable || !_available)
					return m_buttonNonSelectablePen;

				switch (m_state)
				{
					case BUTTON_STATE.BS_MOUSEOVER:
						return m_buttonMouseOverPen;
					case BUTTON_STATE.BS_MOUSEDOWN:
						return m_buttonSelectedPen;
					default:
						return m_buttonNormalPen;

				}
			}

			/// <summary>
			/// Only m_multiplier changes; the icon SetType built keeps its old speed, while drops
			/// read the new value.
			/// </summary>
			public void UpgradeMultiplier()
			{
				if (m_multiplier < 3)
				{
					m_multiplier++;
				}
			}

			public void DegradeMultiplier()
			{
				if (m_multiplier > 1)
				{
					m_multiplier--;
				}
			}

			/// <summary>
			/// Clamps to 1..3, e.g. the restart button's 0 becomes 1.
			/// </summary>
			public void SetMultiplier(int multiplier)
			{
				if (multiplier < 1)
				{
					multiplier = 1;
				}
				if (multiplier > 3)
				{
					multiplier = 3;
				}
				m_multiplier = multiplier;
			}
			#endregion;

			#region Public Accessors
			public BUTTON_STATE GetState
			{
				get
				{
					return this.m_state;
				}
			}

			public bool HasSelection
			{
				get
				{
					return this.m_hasSelection;
				}
				// Setting this always resets the state to NORMAL, whatever value is assigned.
				set
				{
					m_state = BUTTON_STATE.BS_NORMAL;
					this.m_hasSelection = value;
				}
			}

			public int Cost
			{
				// The first assignment, and any made while the price is 0, records the original.
				// E.g. constructor sets 60, IncSize raises it to 80, and after a drop it goes back
				// to 60.
				set
				{
					if (this.m_dropCost == 0)
					{
						this.m_originalCost = value;
					}

					this.m_dropCost = value;
				}
				get
				{
					return this.m_dropCost;
				}
			}
			#endregion;
		};

        #endregion

		#region GameHUD Class

		/// <summary>
		/// GameHUD
		///		This Object is the constructor for the GameHUD class. The constructor
		///		will allow certain widgets to updated the HUD if need be.
		/// </summary>
		/// <param name="physicsSystem">The physics system is used by GameHUDButton to build obstacles.</param>
		public GameHUD(CVerletSystemBase physicsSystem, GameHUDButton.GameHUDButtonDeviceDropCallback deviceDropCallback, GameGrid gameGrid, GameEpingsAllSaved epingsAllSavedCallback, GameHUDButton.GameHUDMenuButtonClickCallback menuClickCallback, GameTimeRanOut epingsTimeRanOut)
		{
			// Layout positions are fixed pixels. Init runs here while InitialLevelInfo is still
			// null, so cash comes from m_cashStartValue, every button is unavailable and
			// m_timeLeft is 0; an Update before a level is loaded and Init rerun therefore reports
			// the time as run out.
			m_physicsSystem = physicsSystem;
			m_epingsAllSavedCallback = epingsAllSavedCallback;
			_epingsTimeRanOutCallback = epingsTimeRanOut;

			m_cashTextPosition = new CPointBase(5.0f, 5.0f);
			m_epingTitleTextPosition = new CPointBase(310.0f, 5.0f);
			m_timeRemainingPosition = new CPointBase(380.0f, 30.0f);
			m_epingsSavedTextPosition = new CPointBase(795.0f, 5.0f);

			_deviceDropCallback = deviceDropCallback;
			_menuClickCallback = menuClickCallback;

			this.Init();
		}

        /// <summary>
        /// True when any button holds a selection, including delete and restart.
        /// </summary>
        public bool IsItemSelected()
        {
            foreach (GameHUDButton button in m_buttons)
            {
                if (button.HasSelection)
                {
                    return true;
                }
            }
            return false;
        }

        public void DeselectItem()
        {
            foreach (GameHUDButton button in m_buttons)
            {
                button.Deselect();
            }
        }

        /// <summary>
        /// Excludes delete, so Draw shows the resize hint only for devices that have a radius.
        /// </summary>
        public bool IsObjectItemSelected()
        {
            foreach (GameHUDButton button in m_buttons)
            {
                if (button.HasSelection && button.m_buttonType != GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_DELETE)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resizes only the first selected button; UpdateButtonState deselects the others when one
        /// is pressed, so normally only one holds a selection.
        /// </summary>
        public void ItemIncRadius()
        {
            foreach (GameHUDButton button in m_buttons)
            {
                if (button.HasSelection)
                {
                    button.IncSize();
                    break;
                }
            }
        }

        public void ItemDecRadius()
        {
            foreach (GameHUDButton button in m_buttons)
            {
                if (button.HasSelection)
                {
                    button.DecSize();
                    break;
                }
            }
        }

		/// <summary>
		/// ToggleSidebar
		///		Closes the side bars if they are open and opens the sidebars
		///		if they are closed.
		/// </summary>
		public void ToggleSidebar()
		{
			// Flips only the m_hudUp target; Update animates m_openValue toward it.
			if (m_hudUp)
			{
				this.CloseSidebars();
			}
			else
			{
				this.OpenSidebars();
			}
		}

		/// <summary>
		/// OpenSidebars
		///		This function opens the sidebars if they are closed. The sidebar objects
		///		will be available for selection and placement by user.
		/// </summary>
		public void OpenSidebars()
		{
            // Returns without opening when the level offers no devices.
            if (InitialLevelInfo.GetLevelHudDeviceTypes() == LevelLayout.LevelInformation.HudDeviceTypes.None)
                return;

			if (m_hudUp)
				return;

			// Opening starts from at least 0.3, so from closed the slide takes (1 − 0.3) / 4 =
			// 0.175 s.
			if(m_openValue < 0.3f)
			{
				m_openValue = 0.3f;
			}
			m_hudUp = true;
		}

		/// <summary>
		/// Close Sidebars
		///		This function closes the sidebars if they are open. Once these are closed,
		///		they sidebar objects will not be available for selection and placement by the user.
		/// </summary>
		public void CloseSidebars()
		{
			if (!m_hudUp)
			{
				return;
			}
			
			// Buttons stop reacting and drawing at once, because UpdateButtonState and Draw
			// require m_hudUp, while Update slides the sidebars closed.
			m_hudUp = false;
		}

		/// <summary>
		/// IncEpingsTotalSaved
		///		This call will increment the epings total saved. If this value
		///		equals the total exact number of epings to be saved, the callback
		///		will get called.
		/// </summary>
		public void IncEpingsTotalSaved()
		{
			// Counts saves up to the required number and fires the all-saved callback once on
			// reaching it, e.g. required 5 fires on the fifth call. With a requirement of 0 the
			// first call fires it, and later IncSaved calls cannot re-fire it because the callback
			// is cleared.
			if (EpingsTotalSaved < EpingsSavedValue)
			{
				EpingsTotalSaved++;
			}

			if(EpingsTotalSaved == EpingsSavedValue && m_epingsAllSavedCallback != null)
			{
				m_epingsAllSavedCallback();
				m_epingsAllSavedCallback = null;
			}
		}

		public void Init()
		{
            // Resets cash and counters and rebuilds every button. Without level info no device
            // flag is set and m_timeLeft keeps its old value; with it, cash, time limit and
            // required epings come from the level and each button is available only if its flag
            // bit is set.
            LevelLayout.LevelInformation.HudDeviceTypes initialDevices = LevelLayout.LevelInformation.HudDeviceTypes.None;

            if (InitialLevelInfo == null)
            {
                CashValue = m_cashStartValue;

                EpingsSavedValue = 0;
                EpingsTotalSaved = 0;
                EpingsTotalDied = 0;
            }
            else
            {
                CashValue = InitialLevelInfo.GetLevelInitialCash();
                m_timeLeft = InitialLevelInfo.GetTimeLimit();

                EpingsSavedValue = InitialLevelInfo.GetLevelRequiredEpings();
                EpingsTotalSaved = 0;
                EpingsTotalDied = 0;

                // The device flags are tested bit by bit below, so each button's availability
                // depends only on its own flag.
                initialDevices = InitialLevelInfo.GetLevelHudDeviceTypes();
            }

			//Build the buttons now
			m_buttons = new List<GameHUDButton>();

            // Left Spinner
            m_buttons.Add(new GameHUDButton(m_physicsSystem,
                GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER,
                20,
                1,
                new CPointBase(2.0f, 185.0f),
                _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.RotatorLeft) > 0));

            // Left Fast Spinner
            m_buttons.Add(new GameHUDButton(m_physicsSystem,
              GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER,
              60,
              2,
              new CPointBase(8.0f, 245.0f),
              _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.RotatorLeftFast) > 0));


            // Right Fast Spinners
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER,
				60,
				2,
				new CPointBase(8.0f, 305.0f),
				_deviceDropCallback, 
				true,
                (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.RotatorRightFast) > 0));

            // Right Spinners
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER,
				20,
				1,
				new CPointBase(2.0f, 365.0f),
				_deviceDropCallback,
				true,
                (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.RotatorRight) > 0));

            // Gravity Field
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD,
				100,
				1,
				new CPointBase(748.0f, 185.0f),
				_deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.GravityField) > 0));

            // Strong Gravity Field
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD,
				200,
				2,
				new CPointBase(742.0f, 245.0f),
                _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.GravityFieldStrong) > 0));

            // Strong Anti Missile Turret
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET,
				100,
				2,
				new CPointBase(742.0f, 305.0f),
                _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.AntiMissileTurretStrong) > 0));

            // Anti Missile Turret
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET,
				100,
				1,
				new CPointBase(748.0f, 365.0f),
                _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.AntiMissileTurret) > 0));

            // Delete Button
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_DELETE,
				50,
				1,
				new CPointBase(215.0f, 546.0f),
                _deviceDropCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.Delete) > 0));

            // Restart Level Button
			m_buttons.Add(new GameHUDButton(m_physicsSystem, 
				GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL,
				0,
				0,
				new CPointBase(515.0f, 546.0f),
				_deviceDropCallback, _menuClickCallback, (initialDevices & LevelLayout.LevelInformation.HudDeviceTypes.Restart) > 0));
		}

		/// <summary>
		/// UpdateButtonState()
		///		This function will update all the buttons in m_buttons if we are
		///		able to select an item from it. Making sure that cash is up to date
		///		for everything
		/// </summary>
		public void UpdateButtonState(CPointBase mousePos, bool mousePressed)
		{
			// Input is ignored until the sidebars are fully open. When a button reports MOUSEDOWN
			// every other button is deselected, so one press cannot leave two devices held.
			if (m_hudUp && m_openValue >= 1.0f)
			{
				foreach (GameHUDButton button in m_buttons)
				{
					if (button.GetButtonState(mousePos, mousePressed, CashValue) == BUTTON_STATE.BS_MOUSEDOWN)
					{
						foreach (GameHUDButton otherButton in m_buttons)
						{
							if (button != otherButton)
							{
								otherButton.Deselect();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Update
		///		This method will update all the buttons it contains. It will set
		///		the state of the buttons like highlight, handle timing with possible
		///		items as well as deal with the sliding door effect we have.
		/// </summary>
		public void Update(float deltaTime)
		{
            // Checked before the countdown: if this step would reach zero, time is clamped to 0
            // and the callback is called, and Update returns at once, skipping the slide and cash
            // work. The callback is not cleared, so it fires on every later frame while time stays
            // at 0.
            if (m_timeLeft - deltaTime <= 0.0f)
            {
                m_timeLeft = 0.0f;
                if (_epingsTimeRanOutCallback != null)
                {
                    _epingsTimeRanOutCallback();
                    return;
                }
            }

            // Only subtract from the time limit if the level has no finish time.
            if (PlayerInteraction.Instance.LevelFinishTime == null || PlayerInteraction.Instance.LevelFinishTime.Length == 0)
            {
                // Never goes below zero: a negative remainder is snapped to 0.
                if (m_timeLeft > 0.0f)
                {
                    m_timeLeft -= deltaTime;
                }
                else if (m_timeLeft < 0.0f)
                {
                    m_timeLeft = 0.0f;
                }
            }

			// At 4 per second a 60 fps frame (deltaTime ≈ 0.0167) moves the slide about 0.067; the
			// clamp below stops any overshoot past 0 or 1.
			if (m_hudUp && m_openValue < 1.0f)
			{
				m_openValue += m_openSpeed * deltaTime;
			}
			else if (!m_hudUp && m_openValue > 0.0f)
			{
				m_openValue -= m_openSpeed * deltaTime;
			}

			if (m_hudUp && m_openValue > 1.0f)
			{
				m_openValue = 1.0f;
			}
			else if (!m_hudUp && m_openValue < 0.0f)
			{
				m_openValue = 0.0f;			
			}

			// Affordability is refreshed every frame, so buttons gray out as soon as cash falls
			// below their cost.
			foreach(GameHUDButton button in m_buttons)
			{
				button.UpdateButtonStateViaCashUpdate(CashValue);
			}

			// With no cash the spinner icons stop animating, because the button Update loop below
			// is skipped.
			if (CashValue <= 0)
			{
				CashValue = 0;
				return;
			}

			// Icons animate only while the sidebars are fully open, matching when Draw shows them.
			if (m_hudUp && m_openValue >= 1.0f)
			{
				foreach (GameHUDButton button in m_buttons)
				{
					button.Update(deltaTime);
                }
			}
		}

		/// <summary>
		/// Draw
		///		This method draws the open / close slidedoor effect to the screen.
		///		It renders the Epings saved, cash value,
		///		and game time to the screen as well.
		/// </summary>
		/// <param name="g"></param>
		public void Draw(System.Drawing.Graphics g, List<LevelObject> objList)
		{
			// Font state is saved here and restored at the end so the HUD's font changes do not
			// leak into later drawing.
			CFenleniaRenderUtil.SaveFontState();

			// Set global render styles
			CFenleniaRenderUtil.SetTextBrush(System.Drawing.Color.Yellow);
			CFenleniaRenderUtil.SetTextFont("Arial", 14);

			// Draw cash text
			CFenleniaRenderUtil.DrawString(g, m_cashTextPosition, String.Format(StringHelper.Get("GameHudCashDisplay"), CashValue));

			// Player required info
			CFenleniaRenderUtil.DrawStringRightAlign(g, m_epingsSavedTextPosition, String.Format(StringHelper.Get("GameHudEpingsSavedDisplay"), this.EpingsTotalSaved, this.EpingsSavedValue));
			// Shows the countdown as minutes:seconds from GetGameTime.
			CFenleniaRenderUtil.DrawString(g, m_timeRemainingPosition, this.GetGameTime());

			//Draw game title text
			CFenleniaRenderUtil.SetTextFont("1979", 24);
			CFenleniaRenderUtil.DrawString(g, m_epingTitleTextPosition, StringHelper.Get("GameHudEpingsTitle"));

			//Draw edges in/out
			float pull = 150.0f * m_openValue;
			g.FillEllipse(this.blackBrush, -80, 100.0f, pull, 400.0f);
			g.FillEllipse(this.blackBrush, 880.0f, 100.0f, -pull, 400.0f);
			g.FillEllipse(this.blackBrush, 50.0f, 680.0f, 700, -pull);

			g.DrawEllipse(this.yellowPen, -80, 100.0f, pull, 400.0f);
			g.DrawEllipse(this.yellowPen, 880.0f, 100.0f, -pull, 400.0f);
			g.DrawEllipse(this.yellowPen, 50.0f, 680.0f, 700, -pull);

			// Buttons, and with them every preview and tooltip, are drawn only when fully open.
			if (m_hudUp && m_openValue >= 1.0f)
			{
				foreach (GameHUDButton button in m_buttons)
				{
					button.Draw(g, objList);
				}			
			}

			// The hint is drawn whenever a non-delete button is selected, after the buttons so it
			// sits on top.
			if (this.IsObjectItemSelected())
			{
				CFenleniaRenderUtil.SetTextBrush(System.Drawing.Color.White);
				CFenleniaRenderUtil.SetTextFont("Arial", 8);
				CFenleniaRenderUtil.DrawString(g, new CPointBase(270.0f, 550.0f), "Use the Up/Down arrows to Increase/Decrease\n\t\tthe current object.");
			}

			CFenleniaRenderUtil.RestoreFontState();
		}

		/// <summary>
		/// SetStartCash
		///		This method will set the base amount of cash for the level.
		/// </summary>
		/// <param name="cash"></param>
		public void SetStartCash(int cash)
		{
			// Takes effect only through an Init made while InitialLevelInfo is null.
			m_cashStartValue = cash;
		}

		/// <summary>
		/// AddCash
		///		This method will add 'cashToAdd' to the actual cash value for
		///		this level (CashValue)
		/// </summary>
		/// <param name="cashToAdd"></param>
		public void AddCash(int cashToAdd)
		{
			// Affordability is refreshed right away rather than on the next Update, so a button's
			// gray state changes in the same frame as the cash. A negative amount lowers cash.
			this.CashValue += cashToAdd;
			foreach (GameHUDButton button in m_buttons)
			{
				button.UpdateButtonStateViaCashUpdate(CashValue);
			}
		}

		/// <summary>
		/// IncSaved()
		///		This method will inc the save requirement. Used by the game level
		/// when there is a level for that states you HAVE to save 'x' epings.
		/// Allows you to save for more if you can.
		/// </summary>
		public void IncSaved()
		{
			// Raising the requirement after the all-saved callback has fired cannot fire it again,
			// because IncEpingsTotalSaved cleared it.
			EpingsSavedValue += 1;
		}

		/// <summary>
		/// GetGameTime
		///		This method will return a string matching the current time 
		///		remaining (Minutes:Seconds) for this level
		/// </summary>
		/// <returns></returns>
		public String GetGameTime()
		{
			// Time is truncated to whole seconds, e.g. 125.7 → 125 → 2 minutes 5 seconds →
			// "02:05"; 100 minutes or more prints three digits.
			int seconds = (int)m_timeLeft - ((int)m_timeLeft / 60) * 60;
			int minutes = (int)m_timeLeft / 60;

			return String.Format("{0:00}:{1:00}", minutes, seconds);
		}

		/// <summary>
		/// GetGameTimeFloat
		///		This function will return the time remaining for
		///		this current level. There is no string formatting
		///		done.
		/// </summary>
		/// <returns></returns>
		public float GetGameTimeFloat()
		{
			// Raw seconds left, the same value GetGameTime formats, with no rounding.
			return m_timeLeft;
		}
		#endregion;
    }
}
