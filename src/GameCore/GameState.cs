/*
 * Keeps one shared ItemsModel. Load splits each line at spaces, parses the first field as the id
 * and keeps the second, so a repeated id takes the later line. GetItemIconName gives null for an
 * unknown id.
 */
using System.Collections.Generic;
using System.IO;

namespace GameCore
{
    public static class GameState
    {
        public static readonly ItemsModel ItemsModel = new ItemsModel();
    }

    // The game's item table: one item a line, its id and its icon name
    public class ItemsModel
    {
        readonly Dictionary<int, string> mIconNames = new Dictionary<int, string>();

        public void Load(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                var fields = line.Split(' ');
                mIconNames[int.Parse(fields[0])] = fields[1];
            }
        }

        public string GetItemIconName(int id)
        {
            string iconName;
            mIconNames.TryGetValue(id, out iconName);
            return iconName;
        }
    }
}
