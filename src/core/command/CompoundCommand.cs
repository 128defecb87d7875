/*
 * Bundles child commands into one undoable step. Children are added with append, and each Command
 * method is answered by walking the whole list, so the compound can be executed or undone only
 * when every child can be.
 */
using System.Collections.Generic;

namespace CytoDetectViewer.core.command
{
    /// <summary>
    /// Runs its commands as one: execute and redo in list order, undo in reverse order.
    /// </summary>
    public class CompoundCommand : AbstractCommand
    {
        protected List<Command> commandList;

        public CompoundCommand()
        {
            commandList = new List<Command>();
        }

        public virtual void append(Command command)
        {
            commandList.Add(command);
        }

        /// <summary>
        /// Checks the children in list order and stops at the first whose canExecute is false.
        /// </summary>
        protected override bool prepare()
        {
            // An empty compound has nothing to do, so it is not executable.
            if (commandList.Count == 0)
            {
                return false;
            }
            foreach (Command command in commandList)
            {
                if (!command.canExecute())
                {
                    return false;
                }
            }
            return true;
        }

        public override void execute()
        {
            foreach (Command command in commandList)
            {
                command.execute();
            }
        }

        /// <summary>
        /// Undoable only as a whole: one child that cannot undo makes the compound refuse, even if
        /// all the others could.
        /// </summary>
        public override bool canUndo()
        {
            foreach (Command command in commandList)
            {
                if (!command.canUndo())
                {
                    return false;
                }
            }
            return true;
        }

        public override void undo()
        {
            // Each child is undone only after those executed after it. For children A, B and C,
            // execute runs A, B, C and undo runs C, B, A.
            for (int i = commandList.Count - 1; i >= 0; i--)
            {
                commandList[i].undo();
            }
        }

        public override void redo()
        {
            foreach (Command command in commandList)
            {
                command.redo();
            }
        }

        public override List<object> getResult<T>()
        {
            List<object> result = new List<object>();
            foreach (Command command in commandList)
            {
                // T is ignored here; each child's results are asked for as object and joined in
                // list order.
                result.AddRange(command.getResult<object>());
            }
            return result;
        }

        public override void dispose()
        {
            foreach (Command command in commandList)
            {
                command.dispose();
            }
        }
    }
}
