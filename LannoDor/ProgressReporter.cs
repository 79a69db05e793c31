using System;
using System.Collections.Generic;

namespace LannoDor
{
    /// <summary>
    /// Used to build complex progress and activity statuses
    /// </summary>
    public class ProgressReporter
    {
        /// <summary>
        /// Holds the texts that were current before each Push, most recent on top, so nested tasks
        /// can restore their parent's text.
        /// </summary>
        private Stack<string> _Stack = new Stack<string>();

        /// <summary>
        /// Raised when the Text property is changed
        /// </summary>
        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Raised when the Progress property is changed
        /// </summary>
        public event EventHandler<EventArgs> ProgressChanged;

        /// <summary>
        /// Raised when the MaxProgress property is changed
        /// </summary>
        public event EventHandler<EventArgs> MaxProgressChanged;

        private string _Text = "";
        private int _Progress = 0;
        /// <summary>
        /// Progress runs from 0 towards 100 unless a caller changes the maximum.
        /// </summary>
        private int _MaxProgress = 100;

        /// <summary>
        /// Current activity text
        /// </summary>
        public string Text
        {
            get { return _Text; }
        }

        /// <summary>
        /// Current progress
        /// </summary>
        public int Progress
        {
            get { return _Progress; }
        }

        /// <summary>
        /// Max possible progress
        /// </summary>
        public int MaxProgress
        {
            get { return _MaxProgress; }
        }

        /// <summary>
        /// Pushes a new task onto the task stack
        /// </summary>
        /// <param name="text">Text to set to</param>
        public void Push(string text)
        {
            // The old text is saved even when the new text is the same, so every Push still pairs
            // with exactly one Pop.
            _Stack.Push(_Text);

            // Listeners hear only real changes. Pushing the current text again raises no event.
            if (text != _Text)
            {
                _Text = text;
                OnTextChanged();
            }
        }

        /// <summary>
        /// Updates the Progress
        /// </summary>
        /// <param name="progress">The new progress</param>
        public void Update(int progress)
        {
            if (progress != _Progress)
            {
                _Progress = progress;
                OnProgressChanged();
            }
        }

        /// <summary>
        /// Updates the Progress and the Text property
        /// </summary>
        /// <param name="progress">The new progress</param>
        /// <param name="text">New text</param>
        public void Update(int progress, string text)
        {
            // Text is applied before progress, so a handler for ProgressChanged already sees the
            // new text.
            if (text != _Text)
            {
                _Text = text;
                OnTextChanged();
            }
            if (progress != _Progress)
            {
                _Progress = progress;
                OnProgressChanged();
            }
        }

        /// <summary>
        /// Updates the Text property
        /// </summary>
        /// <param name="text">New text</param>
        public void Update(string text)
        {
            if (text != _Text)
            {
                _Text = text;
                OnTextChanged();
            }
        }

        /// <summary>
        /// Restores the text that was current before the last push
        /// </summary>
        public void Pop()
        {
            // Each Pop must match an earlier Push, because Stack.Pop throws
            // InvalidOperationException when the stack is empty. Listeners hear the restored text.
            Update(_Stack.Pop());
        }

        private void OnTextChanged()
        {
            // A handler that throws is traced and swallowed, so a display error cannot break the
            // work that reports progress.
            try
            {
                // Handlers get null instead of EventArgs.Empty, so they must not read the event
                // arguments.
                if (TextChanged != null)
                    TextChanged(this, null);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        private void OnProgressChanged()
        {
            try
            {
                if (ProgressChanged != null)
                    ProgressChanged(this, null);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        private void OnMaxProgressChanged()
        {
            try
            {
                if (MaxProgressChanged != null)
                    MaxProgressChanged(this, null);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }
    }
}
