/*
 * Keeps executed commands in a list, with top indexing the last one done. Undo moves top down,
 * redo moves it up, and executing a new command discards everything above top. saveIndex records
 * top at the last save: -1 means saved with nothing done, and -2 means the saved state can no
 * longer be reached. Listeners are raised after each change, failed ones included.
 */
using CytoDetectViewer.common;
using System;
using System.Collections.Generic;

namespace CytoDetectViewer.core.command
{	
	public class BasicCommandStack : CommandStack
	{
        public event EventHandler listeners;
		protected List<Command> commandList;
		protected int top;
        protected Command mostRecentCommand;
        protected int saveIndex = -1;

        public BasicCommandStack ()
		{
			commandList = new List<Command> () ;
			top = -1 ;
		}

		// CommandStack
        public void execute(Command command)
		{
			if (command != null) {
				if (command.canExecute ()) {
					try {
						command.execute () ;
						int i = top + 1 ;
						while (i < commandList.Count) {
							commandList [i].dispose () ;
							commandList.RemoveAt (i);
						}
						mostRecentCommand = command;
						commandList.Add (command) ;
						top++;
						// saveIndex at or above the new top means the save point lay among the
						// discarded redo commands. Example: list A, B, C saved at 2, then two
						// undos leave top at 0. Executing D drops B and C and makes top 1, and 2
						// >= 1 marks the save as lost.
						if (saveIndex >= top) {
							saveIndex = -2 ;
						}
						notifyListeners () ;
					} catch (SystemException exception) {
						handleError (exception) ;
						mostRecentCommand = null;
						command.dispose () ;
						notifyListeners () ;
					}
				} else {
					command.dispose () ;
				}
			}
		}

        public bool canUndo()
		{
			return top != -1 && commandList [top].canUndo ();
		}

        public void undo()
		{
			if (canUndo ()) {
				// top moves down before undo runs; if undo throws, the whole stack is flushed and
				// the state no longer matches any save.
				Command command = commandList [top--] ;
				try {
					command.undo () ;
					mostRecentCommand = command;
				} catch (SystemException exception) {
					handleError (exception) ;
					mostRecentCommand = null;
					flush () ;
					saveIndex = -2 ;
				}
				notifyListeners () ;
			}
		}

        public bool canRedo()
		{
			return top < commandList.Count - 1;
		}

        public void redo()
		{
			if (canRedo ()) {
				Command command = commandList [++top] ;
				try {
					command.redo () ;
					mostRecentCommand = command;
				} catch (SystemException exception) {
					handleError (exception) ;
					mostRecentCommand = null;
					// The failed command and everything after it are removed, and top returns to
					// its previous value. A save point among them is gone with them.
					int i = top-- ;
					while (i < commandList.Count) {
						commandList [i].dispose () ;
						commandList.RemoveAt (i) ;
					}
					if (saveIndex > top) {
						saveIndex = -2 ;
					}
				}
				notifyListeners () ;
			}
		}

        public void flush()
		{
			int i = 0;
			while (i < commandList.Count) {
				commandList [i++].dispose () ;
			}
			commandList.Clear () ;
			top = -1 ;
			saveIndex = -1 ;
			mostRecentCommand = null;
			notifyListeners () ;
		}

        public Command getUndoCommand()
		{
			return (top == -1 || top == commandList.Count) ? null : commandList [top] ;
		}

		public Command getRedoCommand()
		{
			// Null when top already indexes the last command, including the empty stack, where -1
			// + 1 equals a count of 0.
			return (top + 1 == commandList.Count) ? null : commandList [top + 1] ;
		}

        public Command getMostRecentCommand()
		{
			return mostRecentCommand;
		}

		protected void notifyListeners()
		{
			if (listeners != null) {
                listeners(this, new EventArgs());
			}
		}
			
		protected void handleError(Exception exception)
		{
            Logger.Instance.Error(exception.Message);
		}

        public void saveIsDone()
        {
            saveIndex = top;
        }

        /// <summary>
        /// Walks the commands between the save point and top in whichever direction they lie, and
        /// reports a change unless every one of them is NonDirtying. Example: saved at top 1, then
        /// executing a NonDirtying command makes top 2; only index 2 is checked, so the result is
        /// false.
        /// </summary>
        public bool isSaveNeeded()
        {
            if (saveIndex < -1)
                return true;
            if (top > saveIndex) {
                for (int index = top; index > saveIndex; index--)
                {
                    if (!(commandList [index] is AbstractCommand.NonDirtying))
                    {
                        return true;
                    }
                }
            } else {
                for (int index = saveIndex; index > top; index--)
                {
                    if (!(commandList [index] is AbstractCommand.NonDirtying))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
