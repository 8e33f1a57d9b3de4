using EvriVia.PureHelpers;

namespace CharLib
{
    public class KeyFrame
    {
        public int frameRef;
        public int duration;

        //Added for custom speech and triggers (stored in one array)
        const int NUM_SCRIPTS = 4;
        /// <summary>
        /// Fixed slots by index; SetScript with idx outside 0 to 3 throws.
        /// </summary>
        string[] scripts = new string[NUM_SCRIPTS];//4 = MAX (if needed: >> Pause, script, message, sound?)
        //Values (pause, script, msg, sound)
        //Pause = time in ticks
        //script = e.g. "blink;0.1"
        //msg = e.g. "This is sign of concern."
        //sound = e.g. "xx06" (not as sfx_xx06)


        //Constructor
        //*******************************************************************
        public KeyFrame()
        {
            Clear();
        }

        public void Clear()
        {
            frameRef = -1;
            duration = 0;
            // A fresh array, so arrays handed out by GetScriptArray are not cleared.
            scripts = new string[NUM_SCRIPTS];

            //Fill with empties (array initialized with null entries)
            for (int i = 0; i < scripts.Length; i++)
            {
                scripts[i] = string.Empty;
            }
        }
        //*******************************************************



        //
        //*******************
        public void SetScript(int idx, string val)
        {
            scripts[idx] = val;
        }



        public string GetScript(int idx)
        {
            // Empty and null scripts both come back as null.
            if (HELPGENERIC.IsEmptyOrNull(scripts[idx]))
            {
                //Nothing to add
                return null;
            }
            return scripts[idx];
        }



        //Used to copy (in AnimationActionEditor)
        public string[] GetScriptArray()
        {
            // Returns the live array; writes through it change this key frame.
            return scripts;
        }
        //*******************



        bool ContainsData()
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                if (scripts[i] != string.Empty)
                {
                    return true;
                }
            }
            return false;
        }


        //Check if it's to be written to the file
        public bool IsValid
        {
            // Written out when it points to a frame or carries any script, even with no frame.
            get { return frameRef != -1 || ContainsData(); }
        }
    }
}
