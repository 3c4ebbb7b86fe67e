/*
 * Holds the state of one loaded level. Obstacles live in the shared verlet physics system passed
 * to the constructor, while turret objects, drop portals, tip texts, the grid and bullets are kept
 * here. InitLevel reads a level through the XML parser, walking numbered sections by the counts in
 * "LevelInformation", then builds a thumbnail. Editing methods add, remove and hit-test items
 * under a mouse position, set the changed flag and drop the cached static bitmap. Each frame
 * UpdateLevel advances objects, bullets and portals, and DrawLevel paints the cached static layer
 * before the moving content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using Fenlenia;
using Fenlenia.Verlet;

using Epings.GUI;

using Epings.Core;

namespace Epings
{
    public class LevelData
    {
        /// <summary>
        /// Shared with the caller. Obstacles are stored only here, so hit tests and static drawing
        /// read them back from this system.
        /// </summary>
        private CVerletSystemBase m_physicsSystem;
        /// <summary>
        /// Keeps the most recently loaded document; InitLevel and LoadLevel both load into it.
        /// </summary>
        private XMLParser m_parser;
        private List<LevelObject> m_levelObjects;
        private GameGrid m_gameGrid;
        private List<DropPortal> m_dropPortalList;
        private string m_levelFilepath;
        /// <summary>
        /// Public and built at most once while it is non-null, because CreateLevelThumbnail skips
        /// the work if it is already set.
        /// </summary>
        public Bitmap m_levelThumbnail;
        /// <summary>
        /// Cached picture of the parts that do not move: the grid, the obstacles and the static art
        /// of objects. Any change to those sets it to null, and the next DrawLevel repaints it.
        /// </summary>
        private Bitmap m_staticLevel;
        private TipTextManager m_tipTextManager;
        /// <summary>
        /// Edit methods set this to true; a successful load or ClearLevel sets it back to false.
        /// </summary>
        private bool _hasChanged;
        public BulletManager m_bulletManager;
        /// <summary>
        /// Pixel size of the cached static layer, 800 by 600 here.
        /// </summary>
        private CPointBase m_windowSize = new CPointBase(800.0f, 600.0f);
        private BulletManager _bulletManager = new BulletManager();
        public LevelData(CVerletSystemBase physicsSystem)
        {
            m_physicsSystem = physicsSystem;
            m_parser = new XMLParser();
            m_gameGrid = new GameGrid();
            m_dropPortalList = new List<DropPortal>();
            m_levelObjects = new List<LevelObject>();
            // Stays empty until InitLevel has loaded a document.
            m_levelFilepath = string.Empty;


            m_tipTextManager = new TipTextManager();

            m_bulletManager = new BulletManager();
        }

        public string LevelFilepath
        {
            get { return m_levelFilepath; }
            set { m_levelFilepath = value; }
        }

        public GameGrid GameGrid{get{
            return m_gameGrid;
        }}
        public TipTextManager TipTextManager{get{
            return m_tipTextManager;
        }}

        
        public bool HasChanged
        {
            get { return _hasChanged; }
            set { _hasChanged = value; }
        }

        public List<LevelObject> LevelObjectList{ get{
            return m_levelObjects;
        }}
        public void ToggleGrid()
        {
            m_gameGrid.ToggleGrid();
        }

        /// <summary>
        /// The grid is painted into the static layer, so changing whether it is used invalidates
        /// the cache.
        /// </summary>
        public void UseGrid(bool useGrid)
        {
            m_gameGrid.UseGrid = useGrid;
            m_staticLevel = null;
        }

        /// <summary>
        /// Returns the level to an empty state. The physics system is cleared and reinitialised,
        /// every visual list is emptied, and the empty level counts as unchanged.
        /// </summary>
        public void ClearLevel()
        {
            // clear physics
            m_physicsSystem.Clear();
            m_physicsSystem.Initialise();

            // clear all visual stuff
            m_levelObjects.Clear();
            m_tipTextManager.Clear();
            // Each portal is cleared on its own before the list drops it.
            foreach( DropPortal portal in m_dropPortalList )
            {
                portal.Clear();
            }
            m_dropPortalList.Clear();

            BulletManager.ClearBullets();

            // Forces the next DrawLevel to repaint without the removed obstacles and objects.
            m_staticLevel = null;

            _hasChanged = false;
        }

        /// <summary>
        /// Restarts portal animations and tip text for a replay without touching physics, level
        /// objects or portal positions.
        /// </summary>
        public void ResetLevel()
        {
            foreach( DropPortal portal in m_dropPortalList )
            {
                portal.ResetPortalZeroOneAnimation();
            }
            ResetTipText();
        }


        /// <summary>
        /// The tip text wrappers do nothing when the manager is null, so callers need no check of
        /// their own.
        /// </summary>
        public void ResetTipText()
        {
            if(m_tipTextManager != null)
            {
                m_tipTextManager.Reset();
            }
        }

        public void TipTextSkipCurrent()
        {
            if(m_tipTextManager != null)
            {
                m_tipTextManager.SkipCurrent();
            }
        }

        public void TipTextUpdate(float deltaTime)
        {
            if(m_tipTextManager != null)
            {
                m_tipTextManager.Update(deltaTime);
            }
        }

        /// <summary>
        /// True only when a manager exists and reports Paused.
        /// </summary>
        public bool TipTextCausesPaused()
        {
            return (m_tipTextManager != null && m_tipTextManager.Paused == true);
        }

        public void TipTextDraw(Graphics g)
        {
            if(m_tipTextManager != null)
            {
                m_tipTextManager.Draw(g);
            }
        }

        /// <summary>
        /// Loads a level file into this object and returns true on success. Physics is reset first,
        /// so a failed load leaves no obstacles. On failure a message box is shown unless
        /// suppressMessageBoxes is true. Any exception from parsing, or from casting a missing or
        /// wrongly typed value, is caught and turns into false.
        /// </summary>
        public bool InitLevel(string levelPath, bool suppressMessageBoxes)
        {
            if(m_physicsSystem == null)
            {
                return false;
            }

            // clear physics
            m_physicsSystem.Clear();
            m_physicsSystem.Initialise();
            // The cached layer shows the previous level's obstacles and grid, so it is rebuilt.
            m_staticLevel = null;

            try
            {
                if (m_parser.LoadXMLDocument(levelPath, suppressMessageBoxes) == false)
                {
                    if (suppressMessageBoxes == false)
                    {
                        MessageBox.Show(StringHelper.Get("LevelDataCouldNotLoadLevel"));
                    }
                    return false;
                }

                // Set as soon as the document loads, before its contents are read, so a later
                // parse error still leaves the new path here.
                m_levelFilepath = levelPath;

                // Each value comes back as an object and is cast to the expected type; a mismatch
                // throws and is handled by the catch below.
                m_gameGrid.UseGrid = (bool)m_parser.GetDataByNameForObject("LevelInformation", "UseGrid");

                // load all the physics objects for the level
                int numObjectCircles = (int)m_parser.GetDataByNameForObject("LevelInformation", "ObstacleCircleCount");
                // Numbered sections follow the count. With ObstacleCircleCount of 2, the loop
                // reads ObstacleCircle0 and ObstacleCircle1.
                for (int i = 0; i < numObjectCircles; i++)
                {
                    string nameString = "ObstacleCircle" + i;
                    float positionX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                    float positionY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                    float radius = (float)m_parser.GetDataByNameForObject(nameString, "radius");
                    bool inverted = (bool)m_parser.GetDataByNameForObject(nameString, "inverted");
                    bool rotator = (bool)m_parser.GetDataByNameForObject(nameString, "rotator");
                    float rotation = 0.0f;
                    // Only rotator circles have a rotation entry, so it is read inside this branch
                    // and such circles go through the rotator call.
                    if (rotator)
                    {
                        rotation = (float)m_parser.GetDataByNameForObject(nameString, "rotation");
                        m_physicsSystem.AddObstacleCircleRotator(new CPointBase(positionX, positionY), radius, rotation, inverted);
                    }
                    else
                    {
                        m_physicsSystem.AddObstacleCircle(new CPointBase(positionX, positionY), radius, inverted);
                    }
                }
                int numObjectBoxes = (int)m_parser.GetDataByNameForObject("LevelInformation", "ObstacleBoxCount");
                // Boxes are read the same way, with a position and a width-height size, and the
                // inverted flag is passed to the physics system.
                for (int i = 0; i < numObjectBoxes; i++)
                {
                    string nameString = "ObstacleBox" + i;
                    float positionX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                    float positionY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                    float width = (float)m_parser.GetDataByNameForObject(nameString, "width");
                    float height = (float)m_parser.GetDataByNameForObject(nameString, "height");
                    bool inverted = (bool)m_parser.GetDataByNameForObject(nameString, "inverted");
                    m_physicsSystem.AddObstacleBox(new CPointBase(positionX, positionY), new CPointBase(width, height), inverted);
                }
                // load all the objects for the level
                int numDevices = (int)m_parser.GetDataByNameForObject("LevelInformation", "LevelDeviceCount");
                // Devices are appended to m_levelObjects, and this method does not empty the list
                // first. Device types not handled in the switch below are skipped without error.
                for (int i = 0; i < numDevices; i++)
                {
                    LevelObject.OBJECT_TYPE t = (LevelObject.OBJECT_TYPE)m_parser.GetDataByNameForObject("LevelDevice" + i, "type");

                    string nameString = "LevelDevice" + i;

                    switch(t)
                    {
                        case LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                        {
                            float posX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                            float posY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                            float rotation = (float)m_parser.GetDataByNameForObject(nameString, "rotation");
                            float strength = (float)m_parser.GetDataByNameForObject(nameString, "strength");
                            // Only gravity turrets read lockon; missile and anti-missile turrets
                            // take just strength and range.
                            bool lockon = (bool)m_parser.GetDataByNameForObject(nameString, "lockon");
                            float range = (float)m_parser.GetDataByNameForObject(nameString, "range");

                            LevelObject gravObject = new LevelObject(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, new CPointBase(posX, posY));

                            gravObject.SetLockon(lockon);
                            gravObject.SetStrength(strength);
                            gravObject.SetRange(range);

                            m_levelObjects.Add(gravObject);
                        }
                        break;

                        case LevelObject.OBJECT_TYPE.MISSILE_TURRET:
                        {
                            float posX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                            float posY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                            float strength = (float)m_parser.GetDataByNameForObject(nameString, "strength");
                            float range = (float)m_parser.GetDataByNameForObject(nameString, "range");

                            LevelObject missile = new LevelObject(LevelObject.OBJECT_TYPE.MISSILE_TURRET, new CPointBase(posX, posY));

                            missile.SetStrength(strength);
                            missile.SetRange(range);

                            m_levelObjects.Add(missile);
                        }
                        break;

                        case LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET:
                        {
                            float posX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                            float posY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                            float strength = (float)m_parser.GetDataByNameForObject(nameString, "strength");
                            float range = (float)m_parser.GetDataByNameForObject(nameString, "range");

                            LevelObject antimissile = new LevelObject(LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET, new CPointBase(posX, posY));

                            antimissile.SetStrength(strength);
                            antimissile.SetRange(range);

                            m_levelObjects.Add(antimissile);
                        }
                        break;
                    }
                }

                // load all portal locations for the level
                ClearPortals();
                // ClearPortals calls ClearPortal on the portals already in the list, but they stay
                // in it, and the portals read below are appended after them.
                int numPortals = (int)m_parser.GetDataByNameForObject("LevelInformation", "DropPortalCount");
                for (int i = 0; i < numPortals; i++)
                {
                    string nameString = "DropPortal" + i;

                    DropPortal portal = new DropPortal(m_physicsSystem);

                    float posX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                    float posY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                    // The portal's shape is built before its physics objects, and
                    // ResetPortalZeroOneAnimation runs only after the drop settings are filled in.
                    portal.CreateStandardPortal(new CPointBase(posX, posY));
                    portal.CreatePhysicsObjects();

                    portal.m_epingDropSpecX = (float)m_parser.GetDataByNameForObject(nameString, "epingDropSpecX");
                    portal.m_epingDropSpecFreq = (float)m_parser.GetDataByNameForObject(nameString, "epingDropSpecFreq");
                    portal.m_epingHealth = (float)m_parser.GetDataByNameForObject(nameString, "epingHealth");

                    portal.ResetPortalZeroOneAnimation();

                    m_dropPortalList.Add(portal);
                }


                // Unlike devices, tip texts are cleared before loading, so they do not pile up
                // across loads.
                m_tipTextManager.Clear();
                int numTips = (int)m_parser.GetDataByNameForObject("LevelInformation", "TipTextCount");
                for (int i = 0; i < numTips; i++)
                {
                    string nameString = "TipText" + i;
                    string eventType = (string)m_parser.GetDataByNameForObject(nameString, "eventType");
                    string text = (string)m_parser.GetDataByNameForObject(nameString, "text");
                    float offsetTime = (float)m_parser.GetDataByNameForObject(nameString, "offsetTime");
                    float shownTime = (float)m_parser.GetDataByNameForObject(nameString, "shownTime");
                    float posX = (float)m_parser.GetDataByNameForObject(nameString, "posx");
                    float posY = (float)m_parser.GetDataByNameForObject(nameString, "posy");
                    float width = (float)m_parser.GetDataByNameForObject(nameString, "width");
                    float height = (float)m_parser.GetDataByNameForObject(nameString, "height");

                    m_tipTextManager.AddTipText(eventType, text, offsetTime, shownTime, posX, posY, width, height);
                }

                // A freshly loaded level counts as unchanged.
                _hasChanged = false;
            }
            catch (Exception exception)
            {
                if (suppressMessageBoxes == false)
                {
                    MessageBox.Show(StringHelper.Get("LevelDataErrorLoadingFileMessage") + " " + exception.ToString(), StringHelper.Get("LevelDataErrorLoadingFileTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }


            // Reached only after a successful parse. A thumbnail is made only when none exists
            // yet.
            CreateLevelThumbnail();
            return true;
        }


        /// <summary>
        /// Marks the level changed even when the portal was not in the list, and returns whether it
        /// was removed.
        /// </summary>
        public bool RemoveDropPortal(DropPortal portal)
        {
            _hasChanged = true;
            return m_dropPortalList.Remove(portal);
        }

        /// <summary>
        /// Physics objects are created for the portal before it joins the list.
        /// </summary>
        public void AddDropPortal(DropPortal portal)
        {
            _hasChanged = true;
            portal.CreatePhysicsObjects();
            m_dropPortalList.Add(portal);
        }

        public int GetNumDropPortals()
        {
            return m_dropPortalList.Count;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller act on the level directly.
        /// </summary>
        public List<DropPortal> GetDropPortals()
        {
            return m_dropPortalList;
        }

        /// <summary>
        /// Obstacles are painted into the static layer, so removal invalidates it. Returns what the
        /// physics system reports.
        /// </summary>
        public bool RemoveObstacle(CVerletObstacle obstacle)
        {
            _hasChanged = true;
            m_staticLevel = null;
            return m_physicsSystem.RemoveObstacle(obstacle);
        }

        /// <summary>
        /// Drops the cached static layer so the next DrawLevel repaints it from current data.
        /// </summary>
        public void ForceRedrawLevel()
        {
            m_staticLevel = null;
        }

        public void AddObstacle(CVerletObstacle obstacle)
        {
            _hasChanged = true;
            m_staticLevel = null;
            m_physicsSystem.AddObstacle(obstacle);
        }

        public int GetNumLevelObjects()
        {
            return m_levelObjects.Count;
        }

        /// <summary>
        /// An index out of range gives null instead of throwing.
        /// </summary>
        public LevelObject GetLevelObjectByIndex(int index)
        {
            if (index < 0 || index >= m_levelObjects.Count)
            {
                return null;
            }

            return m_levelObjects[index];
        }

        /// <summary>
        /// Object art is drawn into the cached layer, so adding an object invalidates it.
        /// </summary>
        public void AddObject(LevelObject obj)
        {
            _hasChanged = true;
            m_staticLevel = null;
            m_levelObjects.Add(obj);
        }

        public bool RemoveObject(LevelObject obj)
        {
            _hasChanged = true;
            m_staticLevel = null;
            return m_levelObjects.Remove(obj);
        }

        /// <summary>
        /// Returns the first portal in list order whose rectangle holds the point, or null. The
        /// stored position is the top-left corner, so half the size is added to give the centre the
        /// box test takes: position (100, 100) and size (40, 20) give centre (120, 110).
        /// </summary>
        public DropPortal FindPortalAtMouseLocation(CPointBase mousePos)
        {
            foreach (DropPortal portal in m_dropPortalList)
            {
                if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, portal.m_dropPortalPosition + portal.m_dropPortalSize * 0.5f, portal.m_dropPortalSize) == POINT_CLASSIFICATION.INSIDE)
                {
                    return portal;
                }
            }

            return null;
        }

        /// <summary>
        /// For every turret type, the hit area is the circle of its range around its position. The
        /// first hit in list order wins, so earlier objects shadow later ones that overlap them.
        /// </summary>
        public LevelObject FindObjectAtMouseLocation(CPointBase mousePos)
        {
            foreach (LevelObject levelObj in m_levelObjects)
            {
                switch (levelObj.m_type)
                {
                    case LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                        if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return levelObj;
                        }
                        break;

                    case LevelObject.OBJECT_TYPE.MISSILE_TURRET:
                        if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return levelObj;
                        }
                        break;

                    case LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET:
                        if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return levelObj;
                        }
                        break;
                }
            }

            return null;
        }


        /// <summary>
        /// Matches only objects that are marked user placed and are gravity turrets, using the same
        /// range circle as FindObjectAtMouseLocation.
        /// </summary>
        public LevelObject FindUserPlacedObjectAtMouseLocation(CPointBase mousePos)
        {
            foreach (LevelObject levelObj in m_levelObjects)
            {
                if (levelObj._userPlaced && levelObj.m_type == LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT)
                {
                    switch (levelObj.m_type)
                    {
                        case LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                            if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                            {
                                return levelObj;
                            }
                            break;

                        case LevelObject.OBJECT_TYPE.MISSILE_TURRET:
                            if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                            {
                                return levelObj;
                            }
                            break;

                        case LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET:
                            if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, levelObj.m_position, levelObj.m_range) == POINT_CLASSIFICATION.INSIDE)
                            {
                                return levelObj;
                            }
                            break;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Hidden obstacles and those that allow creation inside are skipped. Of the rest, circles
        /// are tested by radius and boxes by position and size, and the first match wins.
        /// </summary>
        public CVerletObstacle FindObstacleAtMouseLocation(CPointBase mousePos)
        {
            foreach (CVerletObstacle obstacle in m_physicsSystem.GetObstacleList())
            {
                if (obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN) || obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE))
                {
                    continue;
                }
                switch (obstacle.m_obstacleType)
                {
                    case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                        if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, obstacle.m_position, obstacle.m_radius) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return obstacle;
                        }
                        break;

                    case OBSTACLE_TYPE.OBSTACLE_BOX:
                        if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, obstacle.m_position, obstacle.m_size) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return obstacle;
                        }
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Narrower than FindObstacleAtMouseLocation: an obstacle must be non-hidden, have a type,
        /// be visible and be flagged user placed before it is hit-tested.
        /// </summary>
        public CVerletObstacle FindUserPlacedObstacleAtMouseLocation(CPointBase mousePos)
        {
            foreach (CVerletObstacle obstacle in m_physicsSystem.GetObstacleList())
            {
                if (obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN))
                {
                    continue;
                }
                if (obstacle.m_obstacleType == OBSTACLE_TYPE.OBSTACLE_NONE)
                {
                    continue;
                }
                if (!obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE))
                {
                    continue;
                }

                if (!obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_USER_PLACED))
                {
                    continue;
                }
                switch (obstacle.m_obstacleType)
                {
                    case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                        if (CFenleniaCollisionUtil.PointCircleCollideFast(mousePos, obstacle.m_position, obstacle.m_radius) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return obstacle;
                        }
                        break;

                    case OBSTACLE_TYPE.OBSTACLE_BOX:
                        if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, obstacle.m_position, obstacle.m_size) == POINT_CLASSIFICATION.INSIDE)
                        {
                            return obstacle;
                        }
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Marks the level changed and calls ClearPortal on each portal, leaving every portal in
        /// the list.
        /// </summary>
        public void ClearPortals()
        {
            _hasChanged = true;
            foreach(DropPortal portal in m_dropPortalList)
            {
                portal.ClearPortal();
            }
        }

        public void SetPortal(CPointBase position, CPointBase size, float specialFrequency, bool final)
        {

        }


        public void SetPortalSpecial(float specialX)
        {
        }

        /// <summary>
        /// True as soon as any portal reports Valid; false for an empty list.
        /// </summary>
        public bool HasPortal()
        {
            foreach(DropPortal portal in m_dropPortalList)
            {
                if (portal.Valid())
                {
                    return true;
                }
            }

            return false;
        }

      

        /// <summary>
        /// Sums each portal's total count, giving 0 when there are no portals.
        /// </summary>
        public int GetDropPortalNumberEpingsDropped()
        {
            int epingsDropped = 0;
            foreach (DropPortal portal in m_dropPortalList)
            {
                epingsDropped += portal.mTotalEpingCount;
            }

            return epingsDropped;
        }

        /// <summary>
        /// Mouse input reaches the grid only while the grid is in use.
        /// </summary>
        public void UpdateWithMouse(CPointBase mousePos, bool mousePressed)
        {
            if(m_gameGrid != null && m_gameGrid.UseGrid == true)
            {
                m_gameGrid.UpdateWithMouse(mousePos, mousePressed);
            }
        }

        /// <summary>
        /// Every object is given the physics object list each frame, then bullets and portals
        /// advance by the same delta time. Nothing runs when there is no physics system.
        /// </summary>
        public void UpdateLevel(float deltaTime)
        {
            if (m_physicsSystem == null)
            {
                return;
            }

            foreach(LevelObject obj in m_levelObjects)
            {
                obj.Update(deltaTime, m_physicsSystem.GetObjectList());
            }

            _bulletManager.Update(deltaTime);

            foreach (DropPortal portal in m_dropPortalList)
            {
                portal.Update(deltaTime);
            }
        }

        /// <summary>
        /// Renders the full level at 800 by 600 through DrawLevel, so it also builds the static
        /// layer if that is missing. The graphics object is disposed, and the bitmap is kept.
        /// </summary>
        public void CreateLevelThumbnail()
        {
            if (m_levelThumbnail != null)
            {
                return;
            }

            m_levelThumbnail = new Bitmap(800, 600);
            Graphics tmpTextureGraphics = Graphics.FromImage(m_levelThumbnail);

            DrawLevel(tmpTextureGraphics);
            tmpTextureGraphics.Dispose();
        }

        /// <summary>
        /// Draws the thumbnail scaled into 320 by 200, and nothing when no thumbnail was made.
        /// </summary>
        public void DrawLevelThumbnail(Graphics g, float x, float y)
        {
            if (m_levelThumbnail != null)
            {
                g.DrawImage(m_levelThumbnail, x, y, 320, 200);
            }
        }

        /// <summary>
        /// Paints the level in layers, each over the ones before it: the cached static layer, then
        /// the grid, the physics debug view, objects, bullets and portals.
        /// </summary>
        public void DrawLevel(Graphics g)
        {
            // The cache is rebuilt only after it was dropped. The high-quality settings apply to
            // this one-off render, not to the per-frame drawing on g.
            if(m_staticLevel == null)
            {
                m_staticLevel = new Bitmap((int)m_windowSize.x, (int)m_windowSize.y);
                Graphics tmpTextureGraphics = Graphics.FromImage(m_staticLevel);
                tmpTextureGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                tmpTextureGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                tmpTextureGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                tmpTextureGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                

                m_gameGrid.DrawStatic(ref tmpTextureGraphics);
                m_physicsSystem.DrawStaticDebug(tmpTextureGraphics);
                foreach (LevelObject obj in m_levelObjects)
                {
                    obj.DrawStatic(tmpTextureGraphics);
                }
                tmpTextureGraphics.Dispose();
            }
            CFenleniaRenderUtil.DrawImageFast(g, m_staticLevel, CPointBase.ZERO);

            m_gameGrid.Draw(g);
            m_physicsSystem.DrawDebug(g);
            foreach (LevelObject obj in m_levelObjects)
            {
                obj.Draw(g);
            }

            m_bulletManager.Draw(g);

            foreach (DropPortal portal in m_dropPortalList)
            {
                portal.Draw(g);
            }
        }

        /// <summary>
        /// Success is judged by whether the parser holds at least one object afterwards, not by the
        /// load call's return value. Nothing is built from the data.
        /// </summary>
        public bool LoadLevel(string levelPath, bool suppressMessageBoxes)
        {          
            m_parser.LoadXMLDocument(levelPath, suppressMessageBoxes);
            if (m_parser.GetNumberOfObjects() > 0)        
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns false for any input.
        /// </summary>
        public bool ParseFile(string levelPath)
        {
            return false;
        }

        public bool ParseObstacle(string obstacleData)
        {
            return false;
        }

        public bool ParseStartPortal(string startPortalData)
        {
            return false;
        }

        public bool ParseObject(string objectData)
        {
            return false;
        }


    }
}
