/*
 * Nine on/off toggles shown as one widget. Its whole state is a nine-digit decimal number in which
 * digit i is toggle i's sprite index, so SettingsController can store it as a single int. A cursor
 * moves over the toggles while selection mode is on.
 */
using UnityEngine;

namespace Settings
{
    public class SGUI_ToggleGroup : SGUI {

        private bool hasSelection;
        private int curToggle;
        private int[] toggleStates = new int[9];

        public override bool SetSelection(bool selection)
        {
            hasSelection = selection;
            if (hasSelection)
            {
                // Highlights the toggle under the cursor without moving it.
                MoveSelection(0);
            }
            return selection;
        }

        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
            myRenderer.color = hasFocus ? focusColor : textColor;
        }

        public override void Toggle()
        {
            if (hasSelection)
            {
                // Flips the toggle under the cursor between 0 and 1, but only in selection mode.
                SetToggle(curToggle, (toggleStates[curToggle] + 1) % 2);
            }
        }

        public override void SetState(int state)
        {
            int s = state;
            // This local shadows the field, so loading a state leaves the cursor where it was. For
            // example, 101 sets toggles 0 and 2 to sprite 1 and the rest to sprite 0.
            int curToggle = 0;
            while (curToggle < toggleStates.Length)
            {
                SetToggle(curToggle, s % 10);
                s /= 10;
                curToggle++;
            }
        }

        public override int GetState()
        {
            int state = 0;
            int placeVal = 1;
            for (int i = 0; i < toggleStates.Length; i++)
            {
                state += placeVal * toggleStates[i];
                placeVal *= 10;
            }
            return state;
        }

        public void MoveSelection(int dir)
        {
            renderers[curToggle].spriteRenderer.color = textColor;
            curToggle += dir;
            // Wraps at both ends: moving up from toggle 0 lands on the last one.
            if (curToggle >= renderers.Length) curToggle = 0;
            else if (curToggle < 0) curToggle = renderers.Length - 1;
            renderers[curToggle].spriteRenderer.color = focusColor;
        }

        public void UnfocusGroup()
        {
            for (int i = 0; i < 9; i++)
            {
                renderers[i].spriteRenderer.color = textColor;
            }
        }

        private void SetToggle(int index, int state)
        {
            renderers[index].spriteRenderer.sprite = renderers[index].sprites[state];
            toggleStates[index] = state;
        }
    }
}
