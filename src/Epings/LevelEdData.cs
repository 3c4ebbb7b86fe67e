/*
 * Saves the level editor's current level to a file as XML-style text. LevelEdData pairs a physics
 * system, which supplies the obstacles, with a LevelData, which supplies the grid flag, drop
 * portals, level devices and tip texts. SaveLevel first writes a block of counts. It then writes
 * numbered groups of elements, where each element names one field in its string attribute, tags
 * its type in dataType and holds the value in data. The whole text is built in memory and written
 * in one call. Any exception is shown in a message box and returns false, and a finished write
 * clears the level's changed flag.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;

using Epings.Core;
using Epings.GUI;

using Fenlenia;
using Fenlenia.Verlet;

#endregion

namespace Epings
{
    /// <summary>
    /// Holds the two sources that SaveLevel reads from. The physics system is fixed at
    /// construction, while the level data can be swapped through the LevelData property.
    /// </summary>
    public class LevelEdData
    {
        /// <summary>
        /// Set only by the constructor; SaveLevel takes the obstacle list from it, and a null here
        /// makes SaveLevel return false before any file is created.
        /// </summary>
        private CVerletSystemBase _physicsSystem;

        /// <summary>
        /// SaveLevel reads the grid flag, portals, devices and tip texts from this object and
        /// clears its HasChanged flag after a finished write.
        /// </summary>
        private LevelData _levelData;

        //--------------------------------------------------------------------------------
        public LevelEdData(CVerletSystemBase physicsSystem, LevelData levelData)
        {
            // Neither argument is checked here; nulls are accepted and only caught by the guard at
            // the top of SaveLevel.
            _physicsSystem = physicsSystem;

            _levelData = levelData;
        }


        //--------------------------------------------------------------------------------
        public LevelData LevelData
        {
            get { return _levelData; }
            // No check on the new value; assigning null makes later SaveLevel calls return false
            // without touching the file.
            set { _levelData = value; }
        }



        //--------------------------------------------------------------------------------
        public bool SaveLevel(string filepath)
        {
            // Checked before File.Create, so a missing source leaves any existing file at filepath
            // as it was.
            if (_physicsSystem == null ||
                _levelData == null)
            {
                return false;
            }

            // Everything from File.Create to the final write is inside the try, so a bad path,
            // denied access or an exception from the data accessors all end in the catch and a
            // false return.
            try
            {
                // Create a file to write to.
                using (FileStream fileStr = File.Create(filepath))
                {
                    // If this branch is taken, File.Create has already created the file or cut an
                    // existing one to zero length.
                    if (fileStr == null ||
                        !fileStr.CanWrite)
                    {
                        return false;
                    }

                    // Nothing reaches the file until the single Write at the end, so an exception
                    // while building this text leaves the file created but empty.
                    string saveStr = "<root>\r\n\r\n";

                    List<CVerletObstacle> obstacleList = _physicsSystem.GetObstacleList();

                    // One slot per obstacle type, indexed by the enum value cast to int, with
                    // every slot starting as null. An obstacle whose type value is OBSTACLE_MAX or
                    // higher throws IndexOutOfRangeException, which the catch turns into false.
                    List<CVerletObstacle>[] outObstacles = new List<CVerletObstacle>[(int)OBSTACLE_TYPE.OBSTACLE_MAX];

                    // Split the obstacles up so we can count them and reconstruct them during loading.
                    foreach (CVerletObstacle obstacle in obstacleList)
                    {
                        // The list for a type is created even when this obstacle is then skipped,
                        // so that type still gets a slot with a count of zero.
                        if (outObstacles[(int)obstacle.m_obstacleType] == null)
                        {
                            outObstacles[(int)obstacle.m_obstacleType] = new List<CVerletObstacle>();
                        }

                        // Don't save objects which were created inside the game!
                        if (!obstacle.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE))
                        {
                            // Only obstacles that pass this test are added, so the header counts
                            // below equal the number of numbered circle and box groups written
                            // later.
                            outObstacles[(int)obstacle.m_obstacleType].Add(obstacle);
                        }
                    }

                    // Make sure no list is null.
                    for (int i = 0; i < (int)OBSTACLE_TYPE.OBSTACLE_MAX; ++i)
                    {
                        // Types with no obstacles at all get an empty list here so the Count reads
                        // below give 0 instead of failing on null; a level with only circles, for
                        // example, writes ObstacleBoxCount as 0.
                        if (outObstacles[i] == null)
                        {
                            outObstacles[i] = new List<CVerletObstacle>();
                        }
                    }



                    // Every header element has the same shape: the LevelInformation tag, the field
                    // name, a type tag and the value. A bool concatenated into the string appears
                    // as True or False.
                    saveStr += "  <LevelInformation string=\"UseGrid\" dataType=\"BOOL\" data=\"" +
                               _levelData.GameGrid.UseGrid +
                               "\"></LevelInformation>\r\n";

                    // The circle and box counts come from the filtered lists, not from the full
                    // obstacle list.
                    saveStr += "  <LevelInformation string=\"ObstacleCircleCount\" dataType=\"INTEGER\" data=\"" +
                               outObstacles[(int)OBSTACLE_TYPE.OBSTACLE_CIRCLE].Count +
                               "\"></LevelInformation>\r\n";

                    saveStr += "  <LevelInformation string=\"ObstacleBoxCount\" dataType=\"INTEGER\" data=\"" +
                               outObstacles[(int)OBSTACLE_TYPE.OBSTACLE_BOX].Count +
                               "\"></LevelInformation>\r\n";

                    // Uses the same GetNumLevelObjects value that bounds the device loop further
                    // down.
                    saveStr += "  <LevelInformation string=\"LevelDeviceCount\" dataType=\"INTEGER\" data=\"" +
                               _levelData.GetNumLevelObjects() +
                               "\"></LevelInformation>\r\n";

                    saveStr += "  <LevelInformation string=\"DropPortalCount\" dataType=\"INTEGER\" data=\"" +
                               _levelData.GetNumDropPortals() +
                               "\"></LevelInformation>\r\n";

                    // Matches the bound of the tip text loop further down, so the count equals the
                    // number of TipText groups.
                    saveStr += "  <LevelInformation string=\"TipTextCount\" dataType=\"INTEGER\" data=\"" +
                               _levelData.TipTextManager.TipTextList.Count +
                               "\"></LevelInformation>\r\n";


                    // Blank line between the count block and the numbered groups.
                    saveStr += "\r\n";


                    // Save the parameters for all the drop portals.
                    int index = 0;
                    // Portals are numbered in the order GetDropPortals returns them, starting at
                    // zero: DropPortal0, DropPortal1 and so on.
                    foreach (DropPortal portal in _levelData.GetDropPortals())
                    {
                        // Every field of one portal is a separate element sharing this numbered
                        // tag; only the string attribute tells the fields apart.
                        String prefix = "DropPortal" + index.ToString();

                        saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_dropPortalPosition.x +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_dropPortalPosition.y +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"width\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_dropPortalSize.x +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"height\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_dropPortalSize.y +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"epingDropX\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_epingDropX +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"epingDropY\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_epingDropY +
                                   "\"></" + prefix + ">\r\n";

                        // This field is tagged INTEGER, while the portal fields around it are
                        // tagged FLOAT.
                        saveStr += "  <" + prefix + " string=\"epingDropWidth\" dataType=\"INTEGER\" data=\"" +
                                   portal.m_epingDropWidth +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"epingDropSpecX\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_epingDropSpecX +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"epingDropSpecFreq\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_epingDropSpecFreq +
                                   "\"></" + prefix + ">\r\n";

                        // The extra line break after the last field marks the end of this portal's
                        // group.
                        saveStr += "  <" + prefix + " string=\"epingHealth\" dataType=\"FLOAT\" data=\"" +
                                   portal.m_epingHealth +
                                   "\"></" + prefix + ">\r\n\r\n";

                        index++;
                    }

                    // Save the parameters for all the circular obstacles.
                    index = 0;
                    // The index restarts at zero for each kind, so ObstacleCircle0 and
                    // ObstacleBox0 can both exist in one file.
                    foreach (CVerletObstacle obs in outObstacles[(int)OBSTACLE_TYPE.OBSTACLE_CIRCLE])
                    {
                        String prefix = "ObstacleCircle" + index.ToString();

                        saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_position.x +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_position.y +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"radius\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_radius +
                                   "\"></" + prefix + ">\r\n";

                        // The invert and rotator attribute flags are stored as separate bool
                        // fields rather than as a combined attribute value.
                        saveStr += "  <" + prefix + " string=\"inverted\" dataType=\"BOOL\" data=\"" +
                                   obs.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT) +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"rotator\" dataType=\"BOOL\" data=\"" +
                                   obs.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR) +
                                   "\"></" + prefix + ">\r\n";

                        // The obstacle's m_angularRotation is what goes into the rotation field.
                        saveStr += "  <" + prefix + " string=\"rotation\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_angularRotation +
                                   "\"></" + prefix + ">\r\n\r\n";

                        index++;
                    }

                    // Save the parameters for all the box obstacles.
                    index = 0;
                    // Box groups store position, size as width and height, and the invert flag; no
                    // rotation is written for boxes.
                    foreach (CVerletObstacle obs in outObstacles[(int)OBSTACLE_TYPE.OBSTACLE_BOX])
                    {
                        String prefix = "ObstacleBox" + index.ToString();

                        saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_position.x +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_position.y +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"width\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_size.x +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"height\" dataType=\"FLOAT\" data=\"" +
                                   obs.m_size.y +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"inverted\" dataType=\"BOOL\" data=\"" +
                                   obs.HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT) +
                                   "\"></" + prefix + ">\r\n\r\n";

                        index++;
                    }

                    // Device numbers come straight from the loop index, so LevelDevice numbers
                    // follow each object's position in LevelData.
                    for (int i = 0; i < _levelData.GetNumLevelObjects(); ++i)
                    {
                        LevelObject levelObject = _levelData.GetLevelObjectByIndex(i);

                        String prefix = "LevelDevice" + i.ToString();

                        // Which fields are written depends on the object type, and the type itself
                        // is always written first in each group. Gravity turrets carry rotation
                        // and lockon in addition to the position, strength and range that both
                        // missile turret kinds share.
                        switch (levelObject.m_type)
                        {
                            case LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                                // The enum is stored as its integer value, not its name.
                                saveStr += "  <" + prefix + " string=\"type\" dataType=\"INTEGER\" data=\"" +
                                           (int)levelObject.m_type +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.x +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.y +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"rotation\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_rotation +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"strength\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_strength +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"lockon\" dataType=\"BOOL\" data=\"" +
                                           levelObject.m_lockon +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"range\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_range +
                                           "\"></" + prefix + ">\r\n\r\n";
                                break;

                            // Same layout as the gravity turret, minus the rotation and lockon
                            // fields.
                            case LevelObject.OBJECT_TYPE.MISSILE_TURRET:
                                saveStr += "  <" + prefix + " string=\"type\" dataType=\"INTEGER\" data=\"" +
                                           (int)levelObject.m_type +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.x +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.y +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"strength\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_strength +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"range\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_range +
                                           "\"></" + prefix + ">\r\n\r\n";
                                break;

                            // Writes the same field set as the missile turret; only the stored
                            // type value differs.
                            case LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET:
                                saveStr += "  <" + prefix + " string=\"type\" dataType=\"INTEGER\" data=\"" +
                                           (int)levelObject.m_type +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.x +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_position.y +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"strength\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_strength +
                                           "\"></" + prefix + ">\r\n";

                                saveStr += "  <" + prefix + " string=\"range\" dataType=\"FLOAT\" data=\"" +
                                           levelObject.m_range +
                                           "\"></" + prefix + ">\r\n\r\n";
                                break;
                        }
                    }

                    // Tip texts are numbered by their index in TipTextList, starting at TipText0.
                    for (int i = 0; i < _levelData.TipTextManager.TipTextList.Count; ++i)
                    {
                        TipTextManager.TipTextEntry tipTextEntry = _levelData.TipTextManager.TipTextList[i];

                        String prefix = "TipText" + i.ToString();

                        // The event type is the literal TIMED for every entry, whatever else the
                        // entry holds.
                        saveStr += "  <" + prefix + " string=\"eventType\" dataType=\"STRING\" data=\"" +
                                   "TIMED" +
                                   "\"></" + prefix + ">\r\n";

                        // The tip text is escaped for the XML attribute; loading gives it back as
                        // stored.
                        saveStr += "  <" + prefix + " string=\"text\" dataType=\"STRING\" data=\"" +
                                   System.Security.SecurityElement.Escape(tipTextEntry.Text) +
                                   "\"></" + prefix + ">\r\n";

                        // OffsetTime and ShownTime are written as FLOAT values, alongside the
                        // entry's position and size fields.
                        saveStr += "  <" + prefix + " string=\"offsetTime\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.OffsetTime +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"shownTime\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.ShownTime +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"posx\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.PosX +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"posy\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.PosY +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"width\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.Width +
                                   "\"></" + prefix + ">\r\n";

                        saveStr += "  <" + prefix + " string=\"height\" dataType=\"FLOAT\" data=\"" +
                                   tipTextEntry.Height +
                                   "\"></" + prefix + ">\r\n\r\n";
                    }

                    // Closes the root element opened at the start of the text.
                    saveStr += "</root>";

                    // The whole document is encoded to UTF-8 in one step, so the byte count is
                    // known before writing.
                    byte[] saveData = new UTF8Encoding(true).GetBytes(saveStr);

                    // The only write to the file; until this point the file holds nothing.
                    fileStr.Write(saveData, 0, saveData.Length);

                    // The stream is closed here before leaving the using block; the Dispose that
                    // follows is harmless on a stream that is already closed.
                    fileStr.Close();

                    // Only reached after the write returns, so a save that throws leaves
                    // HasChanged as it was.
                    this.LevelData.HasChanged = false;
                }
            }
            catch (Exception ex)
            {
                // The localized message format receives Environment.NewLine and the full exception
                // text, including the stack trace, as its two arguments.
                MessageBox.Show(string.Format(StringHelper.Get("LevelEditorLevelEdDataErrorSavingLevelMessage"),
                                Environment.NewLine, ex.ToString()),
                                StringHelper.Get("LevelEditorLevelEdDataErrorSavingLevelTitle"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                // MessageBox.Show is modal, so this false is returned only after the user has
                // closed the error box.
                return false;
            }

            // True means both sources were present and the full text was written.
            return true;
        }
    }
}
