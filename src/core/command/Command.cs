using System;
using System.Collections.Generic;

namespace CytoDetectViewer.core.command
{
    /// <summary>
    /// An undoable unit of work. canExecute is asked before execute; after execute, undo and redo
    /// alternate while canUndo holds.
    /// </summary>
    public interface Command
    {
        bool canExecute();

        void execute();

        bool canUndo();

        void undo();

        void redo();

        List<object> getResult<T>();

        List<object> getAffectedObjects<T>();

        String getLabel();

        String getDescription();

        void dispose();

        Command chain(Command command);
    }
}
