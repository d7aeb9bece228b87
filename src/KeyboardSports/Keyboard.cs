/*
 * Holds a keyboard layout read from XML and turns input events into key state changes. Load parses
 * row and key elements into KeyRow and Key objects. It maps each key's hex scancode, plus 256
 * times its flag, and its shifted Unity code if one is given, to the same Key. SetListening
 * attaches OnKeyEvent to the KeyboardInput. OnKeyEvent looks up the event's code, sets isDown and
 * raises OnKeyDown or OnKeyUp. Escape by scancode is handled separately. Load must run before
 * listening, because OnKeyEvent and SetListening(false) read what it builds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Linq;
using System.Globalization;
using UnityEngine;
using System.IO;

namespace KeyboardSports
{
    public class Keyboard
    {
        public List<KeyRow> keyRows;
        public delegate void OnKeyDelegate(Key key);
        public event OnKeyDelegate OnKeyDown;
        public event OnKeyDelegate OnKeyUp;
        public bool IsEscapeFirstDownFrame
        {
            // True only during the frame in which escape went down. The setter stores the frame
            // number and the getter compares it with the current frame.
            get { return escapeFirstDownFrame == Time.frameCount; }
            private set { escapeFirstDownFrame = value ? Time.frameCount : -1; }
        }
        private int escapeFirstDownFrame = -1;
        public bool IsEscapeDown { get; private set; }
        /// <summary>
        /// Scancode events with this value are intercepted as escape and never looked up as keys.
        /// </summary>
        public const uint escapeScancode = 1;

        private KeyboardInput keyboardInput;
        private Dictionary<uint, Key> scancodeKeys;

        public Keyboard(KeyboardInput keyboardInput)
        {
            this.keyboardInput = keyboardInput;
        }

        /// <summary>
        /// Turning listening off also clears isHighlighted, isDown and wasDown on every key, so no
        /// key stays held after input stops.
        /// </summary>
        public void SetListening(bool listen)
        {
            if (listen)
            {
                keyboardInput.OnKeyEvent += OnKeyEvent;
            }
            else
            {
                keyboardInput.OnKeyEvent -= OnKeyEvent;

                foreach (KeyRow kr in keyRows)
                {
                    foreach (Keyboard.Key key in kr.keys)
                    {
                        key.isHighlighted = false;
                        key.isDown = false;
                        key.wasDown = false;
                    }
                }
            }
        }

        public void Load(string s)
        {
            scancodeKeys = new Dictionary<uint, Key>();
            keyRows = new List<KeyRow>();

            using (XmlReader reader = XmlReader.Create(new StringReader(s)))
            {
                XDocument document = XDocument.Load(reader);
                IEnumerable<XElement> rows = document.Root.Elements("row");
                string log = string.Empty;

                for (int i = 0; i < rows.Count(); i++)
                {
                    XElement row = rows.ElementAt(i);
                    // Attributes value, humanName, unityValue, width and height are required,
                    // because a missing one makes Attribute return null and .Value throw. flag,
                    // lightRow and lightCol default to "0".
                    List<Key> keyList = row.Elements("key").Select(step => new Key()
                    {
                        scancode = step.Attribute("value").Value.ToString(),
                        humanName = step.Attribute("humanName").Value.ToString(),
                        unitycode = step.Attribute("unityValue").Value.ToString(),
                        width = step.Attribute("width").Value.ToString(),
                        height = step.Attribute("height").Value.ToString(),
                        flag = step.Attribute("flag") != null ? step.Attribute("flag").Value.ToString() : "0",
                        rowString = step.Attribute("lightRow") != null ? step.Attribute("lightRow").Value.ToString() : "0",
                        columnString = step.Attribute("lightCol") != null ? step.Attribute("lightCol").Value.ToString() : "0"
                    }
                    ).ToList();

                    for (int j = 0; j < keyList.Count(); j++)
                    {
                        Key key = keyList.ElementAt(j);
                        uint scancode = 0;

                        // Support for adding a keycode value different from 0xff
                        if (uint.TryParse(key.scancode, System.Globalization.NumberStyles.HexNumber, null, out scancode))
                        {
                            uint flag = 0;

                            if (uint.TryParse(key.flag, out flag))
                            {
                                // flag lifts the code into a separate block of 256. For example,
                                // value 1C with flag 1 gives 28 + 256 = 284.
                                scancode += 256 * flag;
                            }

                            // A duplicate scancode is logged by its humanName, and then
                            // Dictionary.Add throws ArgumentException, ending the load.
                            if (scancodeKeys.ContainsKey(scancode))
                            {
                                Debug.Log(key.humanName);
                            }
                            scancodeKeys.Add(scancode, key);

                            uint unitycode;

                            if (uint.TryParse(key.unitycode, out unitycode))
                            {
                                // Unity codes are stored at value plus 1024, so they share the
                                // table with scancodes; for example, unityValue 13 becomes 1037.
                                // Here a duplicate is only logged and skipped. A unityValue of 0
                                // or one that does not parse adds no entry.
                                if (unitycode > 0)
                                {
                                    key.unitycodeValue = KeyboardInput.UnitycodeToFalseScancode(unitycode);

                                    if (scancodeKeys.ContainsKey(key.unitycodeValue))
                                    {
                                        Debug.Log("Duplicate in keyboard layout: " + key.unitycodeValue);
                                    }
                                    else
                                    {
                                        scancodeKeys.Add(key.unitycodeValue, key);
                                    }
                                }
                            }
                        }

                        // Width and height are parsed with the invariant culture, so "1.5" reads
                        // the same on any system. A value that does not parse sets autoWidth or
                        // autoHeight instead.
                        if (!float.TryParse(key.width, NumberStyles.Any, CultureInfo.InvariantCulture, out key.widthValue))
                        {
                            key.autoWidth = true;
                        }
                        if (!float.TryParse(key.height, NumberStyles.Any, CultureInfo.InvariantCulture, out key.heightValue))
                        {
                            key.autoHeight = true;
                        }

                        log += String.Format("|{0:s}| ", key.humanName);

                        // row and column become -1 when their text is not an integer. An absent
                        // attribute gives "0", which parses to 0.
                        if (!int.TryParse(key.rowString, out key.row))
                        {
                            key.row = -1;
                        }

                        if (!int.TryParse(key.columnString, out key.column))
                        {
                            key.column = -1;
                        }
                    }

                    log += '\n';
                    keyRows.Add(new KeyRow { keys = keyList.ToList() });
                }
            }
        }

        public void OnKeyEvent(KeyboardInput.KeyboardEvent keyboardEvent)
        {
            Key key = null;

            // Scancode events are checked for escape first and then looked up by raw scancode.
            // Unitycode events are looked up by their already shifted code. Codes not in the table
            // are ignored.
            if (keyboardEvent.type == KeyboardInput.KeyboardEvent.EventType.scancode)
            {
                if (keyboardEvent.scancode == escapeScancode)
                {
                    // The first-down frame is set only on the change from up to down. A repeated
                    // down event keeps IsEscapeDown true but resets the frame marker to -1.
                    IsEscapeFirstDownFrame = keyboardEvent.state && !IsEscapeDown;
                    IsEscapeDown = keyboardEvent.state;
                    return;
                }

                if (scancodeKeys.ContainsKey(keyboardEvent.scancode))
                {
                    key = scancodeKeys[keyboardEvent.scancode];
                }
            }
            else
            {
                if (scancodeKeys.ContainsKey(keyboardEvent.unitycode))
                {
                    key = scancodeKeys[keyboardEvent.unitycode];
                }
            }

            if (key != null)
            {
                // isDown follows every event, so each repeated down event raises OnKeyDown again.
                key.isDown = keyboardEvent.state;

                if (key.isDown)
                {
                    if (OnKeyDown != null)
                    {
                        OnKeyDown(key);
                    }
                }
                else
                {
                    if (OnKeyUp != null)
                    {
                        OnKeyUp(key);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the underlying KeyboardInput. It does not detach the handler or clear key state;
        /// SetListening(false) does that.
        /// </summary>
        public void Stop()
        {
            keyboardInput.Stop();
        }

        public class KeyRow
        {
            public List<Key> keys;
        }

        public class Key
        {
            /// <summary>
            /// The raw attribute text is kept next to the parsed values, which Load fills in:
            /// widthValue, heightValue, unitycodeValue, row and column.
            /// </summary>
            public string scancode;
            public string humanName;
            public string width;
            public string height;
            public float widthValue;
            public float heightValue;
            public bool autoWidth = false;
            public bool autoHeight = false;
            public string flag;
            public string unitycode;
            public uint unitycodeValue;
            /// <summary>
            /// isDown is set by OnKeyEvent. In this class, wasDown and isHighlighted are only ever
            /// reset, by SetListening(false).
            /// </summary>
            public bool isDown;
            public bool wasDown;
            public bool isHighlighted;

            // Light
            public string rowString;
            public string columnString;
            public int row;
            public int column;
        }
    }
}
