using System;

namespace CytoDetectViewer.core.command
{
    /// <summary>
    /// Keeps executed commands so that they can be undone and redone in order.
    /// </summary>
    public interface CommandStack
    {
        void execute(Command command);

        bool canUndo();

        void undo();

        bool canRedo();

        void redo();

        void flush();

        Command getUndoCommand();

        Command getRedoCommand();

        Command getMostRecentCommand();
    }
}
