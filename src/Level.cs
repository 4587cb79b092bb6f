/*
 * Reads and writes the game's XML data and feeds it into the shared TheGame.instance state.
 * LoadLevel clears the game and then builds walls, buildings, characters and turrets from a level
 * file in document order. LoadLevelGraph adds nodes and two-way edges to the nodes list and hands
 * that list to the game. SaveLevel writes the current scene in the element shape LoadLevel reads.
 * SaveGame and LoadGame keep unlocked levels, stars and settings in a per-user isolated storage
 * file named after the gamer tag.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Linq;

namespace brainsss
{
    public class Level
    {
        /// <summary>
        /// Graph nodes in the order they were read. Edges in LoadLevelGraph address them by 1-based
        /// position in this list, and nothing here clears it between calls.
        /// </summary>
        public List<Node> nodes = new List<Node>();

        /// <summary>
        /// Every attribute read outside the building branch must exist. Attribute returns null for
        /// a missing one, and reading Value then throws, which aborts the load after the game has
        /// already been cleared. Child elements are matched by exact name, and unknown names are
        /// skipped.
        /// </summary>
        public void LoadLevel(string levelName)
        {
            // Runs before the file is opened, so a missing file still leaves the game cleared.
            TheGame.instance.ClearGame();

            // Opens a path under Content/Levels relative to the working directory. SaveLevel
            // writes to a different relative path.
            FileStream stream = new FileStream("Content/Levels/" + levelName, FileMode.Open, FileAccess.Read, FileShare.None);
            XDocument level = XDocument.Load(stream);

            // Numbers are parsed with the invariant culture, so a decimal point is read the same
            // way under any locale.
            TheGame.instance.levelTimeLeft = float.Parse(level.Root.Attribute("time").Value,CultureInfo.InvariantCulture);
            // The three thresholds fill scoresNeeded slots 0 to 2, so that array needs at least
            // three entries.
            TheGame.instance.scoresNeeded[0] = int.Parse(level.Root.Attribute("score1").Value, CultureInfo.InvariantCulture);
            TheGame.instance.scoresNeeded[1] = int.Parse(level.Root.Attribute("score2").Value, CultureInfo.InvariantCulture);
            TheGame.instance.scoresNeeded[2] = int.Parse(level.Root.Attribute("score3").Value, CultureInfo.InvariantCulture);
            TheGame.instance.actualSongNumber = int.Parse(level.Root.Attribute("music").Value);

            // Elements are handled in document order, so the file's order of civils, zombies and
            // soldiers is the order they enter the game's lists. Each if is tested separately, and
            // an element name matches at most one of them.
            foreach (XElement element in level.Root.Elements())
            {
                if (element.Name.ToString().Equals("background"))
                {
                    TheGame.instance.background.texturePath = element.Attribute("texture").Value;
                }
                if (element.Name.ToString().Equals("wall"))
                {
                    // bool.Parse ignores case, so it accepts both True and the lowercase true that
                    // SaveLevel writes for walls.
                    bool ifX = bool.Parse(element.Attribute("ifX").Value);
                    float x = float.Parse(element.Attribute("x").Value, CultureInfo.InvariantCulture);
                    float y = float.Parse(element.Attribute("y").Value, CultureInfo.InvariantCulture);
                    float length = float.Parse(element.Attribute("length").Value, CultureInfo.InvariantCulture);
                    // The texture attribute that SaveLevel writes for walls is not read here. The
                    // wall is built from orientation, start point and length, then stored in the
                    // buildings list.
                    Wall w = new Wall(ifX, x, y, length);
                    TheGame.instance.buildings.Add(w);
                }

                if (element.Name.ToString().Equals("player"))
                {
                    TheGame.instance.player.position.X = float.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture);
                    TheGame.instance.player.position.Y = float.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture);
                }
                if (element.Name.ToString().Equals("civil"))
                {
                    // The number attribute goes to the Civil constructor, and SaveLevel writes it
                    // back from textureNumber.
                    Civil civil = new Civil(int.Parse(element.Attribute("number").Value, CultureInfo.InvariantCulture));
                    // A fresh waypoint list is set before the children are read, so path elements
                    // append in file order.
                    civil.toVisitList = new List<Vector2>();
                    // Civils, zombies and soldiers each add one to zombiesAtStart. Walls,
                    // buildings and turrets do not.
                    TheGame.instance.zombiesAtStart++;
                    foreach (XElement element2 in element.Elements())
                    {
                        if (element2.Name.ToString().Equals("position"))
                        {
                            civil.position.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                            civil.position.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                        }
                        if(element2.Name.ToString().Equals("movement"))
                        {
                            civil.movementSpeed = float.Parse(element2.Attribute("speed").Value, CultureInfo.InvariantCulture);
                            // The maximum speed starts equal to the speed given in the file.
                            civil.movementSpeedMax = civil.movementSpeed;
                        }
                        if (element2.Name.ToString().Equals("path"))
                        {
                            Vector2 pos = new Vector2();
                            pos.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                            pos.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                            civil.toVisitList.Add(pos);
                        }
                    }
                    TheGame.instance.civils.Add(civil);
                    TheGame.instance.characters.Add(civil);
                }

                // Any exception while reading a building, such as a missing attribute or a bad
                // number, is caught and ignored. That building is then not added, and loading goes
                // on with the next element.
                try
                {          
                    if (element.Name.ToString().Equals("building"))
                    {
                        Building building = new Building();
                        building.texturePath = element.Attribute("texture").Value;
                        // Runs right after the texture path is set and before the position child
                        // is read.
                        building.SetCollisionBox();
                        foreach (XElement element2 in element.Elements())
                        {
                            if (element2.Name.ToString().Equals("position"))
                            {
                                building.position.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                                building.position.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                                // Only the exact text True, as bool.ToString writes it, marks a
                                // building empty. A missing attribute or any other text, including
                                // lowercase true, leaves it not empty.
                                if (element2.Attribute("isempty") != null && element2.Attribute("isempty").Value.Equals("True"))
                                {
                                    building.isEmpty = true;
                                }
                                else
                                {
                                    building.isEmpty = false;
                                }
                            }
                        }
                        TheGame.instance.buildings.Add(building);
                    }
                }
                catch (Exception ex)
                {

                }

                if (element.Name.ToString().Equals("zombie"))
                {
                    Zombie zombie = new Zombie("Cywil", int.Parse(element.Attribute("number").Value, CultureInfo.InvariantCulture));
                    TheGame.instance.zombiesAtStart++;
                    foreach (XElement element2 in element.Elements())
                    {
                        if (element2.Name.ToString().Equals("position"))
                        {
                            zombie.position.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                            zombie.position.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                        }
                        if (element2.Name.ToString().Equals("movement"))
                        {
                            // One chained assignment sets both the current and the maximum speed
                            // to the file value.
                            zombie.movementSpeed = zombie.movementSpeedMax = float.Parse(element2.Attribute("speed").Value, CultureInfo.InvariantCulture);
                        }
                    }
                    TheGame.instance.zombies.Add(zombie);
                    TheGame.instance.characters.Add(zombie);
                }

                if (element.Name.ToString().Equals("turret"))
                {
                    Turret turret = new Turret();
                    // Turrets store their speed attribute as timeToShot and keep the file value in
                    // every level, unlike soldiers.
                    turret.timeToShot = float.Parse(element.Attribute("speed").Value, CultureInfo.InvariantCulture);
                    turret.position.X = float.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture);
                    turret.position.Y = float.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture);
                    TheGame.instance.turrets.Add(turret);
                }
                if(element.Name.ToString().Equals("soldier"))
                {
                    Soldier soldier = new Soldier();
                    soldier.toVisitList = new List<Vector2>();
                    TheGame.instance.zombiesAtStart++;
                    foreach (XElement element2 in element.Elements())
                    {
                        if (element2.Name.ToString().Equals("position"))
                        {
                            soldier.position.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                            soldier.position.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                        }
                        if (element2.Name.ToString().Equals("movement"))
                        {
                            soldier.movementSpeed = float.Parse(element2.Attribute("speed").Value, CultureInfo.InvariantCulture);
                            soldier.movementSpeedMax = soldier.movementSpeed;
                        }
                        if (element2.Name.ToString().Equals("shooting"))
                        {
                            // Only these three level names take the shooting speed from the file.
                            // Every other level sets 25 and does not read the attribute at all. A
                            // soldier with no shooting element keeps whatever timeToShot Soldier
                            // starts with.
                            if (levelName.Equals("level6.xml") || levelName.Equals("level13.xml") || levelName.Equals("level20.xml"))
                            {
                                soldier.timeToShot = float.Parse(element2.Attribute("speed").Value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                soldier.timeToShot = 25;
                            }
                        }
                        if (element2.Name.ToString().Equals("path"))
                        {
                            Vector2 pos = new Vector2();
                            pos.X = float.Parse(element2.Attribute("X").Value, CultureInfo.InvariantCulture);
                            pos.Y = float.Parse(element2.Attribute("Y").Value, CultureInfo.InvariantCulture);
                            soldier.toVisitList.Add(pos);
                        }
                    }
                    TheGame.instance.soldiers.Add(soldier);
                    TheGame.instance.characters.Add(soldier);
                }
            }
            stream.Close();
        }

        /// <summary>
        /// Reads only node and edge elements, and any other element is ignored. A node's nr
        /// attribute is stored, but edges do not use it; they use list position instead.
        /// </summary>
        public void LoadLevelGraph(string levelName)
        {
            FileStream stream = new FileStream("Content/Levels/" + levelName, FileMode.Open, FileAccess.Read, FileShare.None);
            XDocument level = XDocument.Load(stream);

            foreach (XElement element in level.Root.Elements())
            {
                if (element.Name.ToString().Equals("node"))
                {
                    Node node = new Node();
                    node.number = float.Parse(element.Attribute("nr").Value, CultureInfo.InvariantCulture);
                    node.position.X = float.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture);
                    node.position.Y = float.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture);
                    nodes.Add(node);
                }
                if (element.Name.ToString().Equals("edge"))
                {
                    // Endpoints are 1-based positions in nodes, so both nodes must already have
                    // been read. For example, A=2 and B=5 link nodes[1] and nodes[4]. Each edge
                    // adds each node to the other's neighbours, so links run both ways, and a
                    // repeated edge adds duplicate neighbours.
                    nodes[int.Parse(element.Attribute("A").Value)-1].neighbours.Add(nodes[int.Parse(element.Attribute("B").Value)-1]);
                    nodes[int.Parse(element.Attribute("B").Value) - 1].neighbours.Add(nodes[int.Parse(element.Attribute("A").Value) - 1]);
                }
            }
            // The game gets this same list object, so later additions to nodes also show in
            // TheGame.instance.graph.
            TheGame.instance.graph = nodes;
            stream.Close();
        }

        /// <summary>
        /// Sections are written in a fixed order: background, player, soldiers, zombies, buildings
        /// and walls, turrets, civils. LoadLevel reads them back in document order.
        /// </summary>
        public void SaveLevel(string levelName)
        {
            // A failure goes on to the caller. The file is opened only once the document is built,
            // so a failure while building leaves an existing file as it was.
            FileStream stream = null;
            try
            {
                XDocument level = new XDocument(
                    new XElement("level")
                 );
                level.Declaration = new XDeclaration("1.0", "", "");
                // The time is always written as 150, whatever value levelTimeLeft holds.
                level.Root.SetAttributeValue("time", "150");
                level.Root.SetAttributeValue("score1", TheGame.instance.scoresNeeded[0].ToString());
                level.Root.SetAttributeValue("score2", TheGame.instance.scoresNeeded[1].ToString());
                level.Root.SetAttributeValue("score3", TheGame.instance.scoresNeeded[2].ToString());
                level.Root.SetAttributeValue("music", TheGame.instance.actualSongNumber.ToString());

                XElement element = new XElement("background");
                element.SetAttributeValue("texture", TheGame.instance.background.texturePath);
                level.Root.Add(element);

                XElement element2 = new XElement("player");
                element2.SetAttributeValue("X", TheGame.instance.player.position.X.ToString(CultureInfo.InvariantCulture));
                element2.SetAttributeValue("Y", TheGame.instance.player.position.Y.ToString(CultureInfo.InvariantCulture));
                level.Root.Add(element2);

                // Soldier elements carry no number attribute. Their path elements keep toVisitList
                // order, which LoadLevel rebuilds by appending.
                foreach (Soldier s in TheGame.instance.soldiers)
                {
                    XElement element3 = new XElement("soldier");
                    XElement element4 = new XElement("position");
                    element4.SetAttributeValue("X", s.position.X.ToString(CultureInfo.InvariantCulture));
                    element4.SetAttributeValue("Y", s.position.Y.ToString(CultureInfo.InvariantCulture));
                    element3.Add(element4);
                    foreach (Vector2 vector in s.toVisitList)
                    {
                        XElement path = new XElement("path");
                        path.SetAttributeValue("X", vector.X.ToString(CultureInfo.InvariantCulture));
                        path.SetAttributeValue("Y", vector.Y.ToString(CultureInfo.InvariantCulture));
                        element3.Add(path);
                    }
                    XElement shooting = new XElement("shooting");
                    // LoadLevel reads this value back only for the three level names it checks.
                    shooting.SetAttributeValue("speed", s.timeToShot.ToString(CultureInfo.InvariantCulture));
                    element3.Add(shooting);
                    XElement movement = new XElement("movement");
                    movement.SetAttributeValue("speed", s.movementSpeed.ToString(CultureInfo.InvariantCulture));
                    element3.Add(movement);
                    level.Root.Add(element3);
                }

                foreach (Zombie z in TheGame.instance.zombies)
                {
                    XElement element3 = new XElement("zombie");
                    // The number is passed as an object, so LINQ to XML formats it itself.
                    // LoadLevel reads it back with int.Parse.
                    element3.SetAttributeValue("number", z.textureNumber);
                    XElement element4 = new XElement("position");
                    element4.SetAttributeValue("X", z.position.X.ToString(CultureInfo.InvariantCulture));
                    element4.SetAttributeValue("Y", z.position.Y.ToString(CultureInfo.InvariantCulture));
                    element3.Add(element4);
                    XElement movement = new XElement("movement");
                    movement.SetAttributeValue("speed", z.movementSpeed.ToString(CultureInfo.InvariantCulture));
                    element3.Add(movement);
                    level.Root.Add(element3);
                }

                // The buildings list holds walls and other objects. Each Wall becomes a wall
                // element, and anything else becomes a building element.
                foreach (GameObject b in TheGame.instance.buildings)
                {
                    if (b is Wall)
                    {
                        XElement wall = new XElement("wall");
                        Wall w = (Wall)b;
                        // These values are passed as objects, so LINQ to XML formats them with
                        // XmlConvert (for example true or 12.5). The invariant-culture parses in
                        // LoadLevel accept that form.
                        wall.SetAttributeValue("ifX", w.ifX);
                        wall.SetAttributeValue("x", w.position.X);
                        wall.SetAttributeValue("y", w.position.Y);
                        wall.SetAttributeValue("length", w.length);
                        wall.SetAttributeValue("texture", w.texturePath);
                        level.Root.Add(wall);
                    }
                    else
                    {
                        XElement building = new XElement("building");
                        building.SetAttributeValue("texture", b.texturePath);
                        XElement pos = new XElement("position");
                        pos.SetAttributeValue("X", b.position.X.ToString(CultureInfo.InvariantCulture));
                        pos.SetAttributeValue("Y", b.position.Y.ToString(CultureInfo.InvariantCulture));
                        // Only Building instances get isempty. Other objects are written without
                        // it and load back as Buildings that are not empty.
                        if (b is Building)
                        {
                            // bool.ToString gives True or False, the exact text LoadLevel compares
                            // against.
                            pos.SetAttributeValue("isempty", ((Building)b).isEmpty.ToString());
                        }
                        building.Add(pos);
                        level.Root.Add(building);
                    }                   
                }

                foreach (Turret g in TheGame.instance.turrets)
                {
                    XElement element3 = new XElement("turret");
                    element3.SetAttributeValue("X", g.position.X.ToString(CultureInfo.InvariantCulture));
                    element3.SetAttributeValue("Y", g.position.Y.ToString(CultureInfo.InvariantCulture));
                    element3.SetAttributeValue("speed", g.timeToShot.ToString(CultureInfo.InvariantCulture));
                    level.Root.Add(element3);
                }

                foreach (Civil c in TheGame.instance.civils)
                {
                    XElement element3 = new XElement("civil");
                    element3.SetAttributeValue("number", c.textureNumber);
                    XElement element4 = new XElement("position");
                    element4.SetAttributeValue("X", c.position.X.ToString(CultureInfo.InvariantCulture));
                    element4.SetAttributeValue("Y", c.position.Y.ToString(CultureInfo.InvariantCulture));
                    element3.Add(element4);
                    XElement movement = new XElement("movement");
                    movement.SetAttributeValue("speed", c.movementSpeed.ToString(CultureInfo.InvariantCulture));
                    element3.Add(movement);
                    foreach (Vector2 vector in c.toVisitList)
                    {
                        XElement path = new XElement("path");
                        path.SetAttributeValue("X", vector.X.ToString(CultureInfo.InvariantCulture));
                        path.SetAttributeValue("Y", vector.Y.ToString(CultureInfo.InvariantCulture));
                        element3.Add(path);
                    }
                    level.Root.Add(element3);
                }

                // FileMode.Create replaces any existing file. The stream is opened only after the
                // whole document is built.
                stream = new FileStream("../../../../brainsssContent/Levels/" + levelName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                level.Save(stream);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// A missing save or any read error is caught and ignored, leaving the game's current
        /// values. A failure among the stars and settings stops reading the rest of them, but keeps
        /// the unlocked levels already set.
        /// </summary>
        public void LoadGame(string gamerTag)
        {
            // get a handle to the storage
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            FileStream stream = null;
            try
            {
                // An empty gamer tag maps to the name .brainsSave with no prefix, the same rule
                // SaveGame uses. A null tag throws inside the try and is caught like any other
                // failure.
                if(!gamerTag.Equals(""))
                {
                    stream = storage.OpenFile(gamerTag + ".brainsSave", FileMode.Open);
                }
                else
                {
                    stream = storage.OpenFile(".brainsSave", FileMode.Open);
                }
                
                XDocument save = XDocument.Load(stream);


                // The levels attribute holds a count N, and levels 1 to N are unlocked; index 0 is
                // never touched. An N past the array's end throws outside the inner try, which
                // ends the whole load.
                for (int i = 1; i <= int.Parse(save.Root.Attribute("levels").Value); i++)
                {
                    TheGame.instance.levelsAvailable[i] = true;
                }

                try
                {
                    for (int i = 1; i <= int.Parse(save.Root.Attribute("levels").Value); i++)
                    {
                        // Stars come from the attributes level1 to levelN. A missing one throws
                        // and skips every setting after it.
                        TheGame.instance.levelsStars[i] = int.Parse(save.Root.Attribute("level" + i.ToString()).Value);
                    }
                    // Volumes and scale are parsed with the current culture, the same culture
                    // SaveGame's ToString calls use.
                    TheGame.instance.SoundVolume = float.Parse(save.Root.Attribute("sound").Value);
                    TheGame.instance.MusicVolume = float.Parse(save.Root.Attribute("music").Value);
                    TheGame.instance.ScaleValue = float.Parse(save.Root.Attribute("scale").Value);
                    // wasscaleset is stored as 1 or 0, and vibrations as the bool.ToString text.
                    // Anything other than 1 or True counts as false.
                    if (save.Root.Attribute("wasscaleset").Value.Equals("1"))
                    {
                        TheGame.instance.wasScaleSet = true;
                    }
                    else
                    {
                        TheGame.instance.wasScaleSet = false;
                    }
                    if (save.Root.Attribute("vibrations").Value.Equals("True"))
                    {
                        TheGame.instance.Vibrations = true;
                    }
                    else
                    {
                        TheGame.instance.Vibrations = false;
                    }
                    
                }
                catch (Exception ex) { }
                foreach (XElement element in save.Root.Elements())
                {
                }
                stream.Close();
            }
            catch (Exception ex)
            {
                
            }
            // dispose of the stream, if it exists
            if (stream != null) stream.Close();            
        }

        /// <summary>
        /// Any failure, including creating the file, is caught and ignored, so the save may not be
        /// written. CreateFile replaces an existing save for that tag.
        /// </summary>
        public void SaveGame(string gamerTag)
        {
            FileStream stream = null;
            // get a handle to the storage
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            try
            {
                if (!gamerTag.Equals(""))
                {
                    stream = storage.CreateFile(gamerTag + ".brainsSave");
                }
                else
                {
                    stream = storage.CreateFile(".brainsSave");
                }
                XDocument save = new XDocument(new XElement("save"));
                save.Declaration = new XDeclaration("1.0", "", "");

                // Counts true flags from index 1 on, skipping index 0 as LoadGame does. LoadGame
                // treats this count as levels 1 through the count.
                int counter = 0;
                for (int i = 1; i < TheGame.instance.levelsAvailable.Count(); i++)
                {
                    if(TheGame.instance.levelsAvailable[i])
                    {
                        counter++;
                    }
                }
                save.Root.SetAttributeValue("levels", counter.ToString());
                // Writes one levelN attribute for every slot from 1 to the array's last index,
                // whether or not that level is unlocked.
                for(int i =1; i<TheGame.instance.levelsStars.Count(); i++)
                {
                    save.Root.SetAttributeValue("level" + i.ToString(), TheGame.instance.levelsStars[i].ToString());
                }              
                // Floats are written with the current culture, matching the parse in LoadGame.
                save.Root.SetAttributeValue("sound", TheGame.instance.SoundVolume.ToString());
                save.Root.SetAttributeValue("music", TheGame.instance.MusicVolume.ToString());
                save.Root.SetAttributeValue("vibrations", TheGame.instance.Vibrations.ToString());
                save.Root.SetAttributeValue("scale", TheGame.instance.ScaleValue.ToString());
                if (TheGame.instance.wasScaleSet)
                {
                    save.Root.SetAttributeValue("wasscaleset", "1");
                }
                else
                {
                    save.Root.SetAttributeValue("wasscaleset","0");
                }
                save.Save(stream);
            }
            catch (Exception ex)
            {
                
            }
            if (stream != null) stream.Close();
        }
    }
    
}
