// Stand-in for the Utage scenario engine (Utage.AdvEngine and its parameters). Not the engine: a plain stand-in;
// the scenarios are engine content and are not written, so a jump prints its label, plays nothing and ends a
// frame later. The parameters come from the game's parameter sheet, data/param.tsv (label, tab, value).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Utage
{
    public class AdvParamManager
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal AdvParamManager(string sheet)
        {
            foreach (string line in File.ReadAllLines(sheet))
            {
                string[] cells = line.Split('\t');
                if (cells[0].Length > 0) values[cells[0]] = cells.Length > 1 ? cells[1] : string.Empty;
            }
        }

        /// <summary>Null for a label the sheet lacks.</summary>
        public object GetParameter(string key) => values.TryGetValue(key, out object value) ? value : null;

        /// <summary>Only a label the sheet defines can be set.</summary>
        public bool TrySetParameter(string key, object value)
        {
            if (!values.ContainsKey(key)) return false;
            values[key] = value;
            return true;
        }
    }

    public class AdvEngine : MonoBehaviour
    {
        public AdvParamManager Param { get; } = new AdvParamManager(Path.Combine(AppContext.BaseDirectory, "data", "param.tsv"));

        int jumpFrame = -1;
        public bool IsEndScenario { get; private set; } = true;

        public void JumpScenario(string label)
        {
            PlayerLoop.Log("Utage: JumpScenario " + label);
            IsEndScenario = false;
            jumpFrame = Time.frameCount;
        }

        void Update()
        {
            if (Time.frameCount > jumpFrame) IsEndScenario = true;
        }
    }
}
