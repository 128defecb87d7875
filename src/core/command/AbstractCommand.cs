/*
 * Base class for commands run by BasicCommandStack. It caches whether a command may run, and it
 * supplies label and description text, falling back to fixed keys when none is set. It also lets
 * commands be chained into one compound command. Subclasses supply execute and redo, override
 * prepare to decide whether the command can run, and override undo to reverse its effect.
 */
using System;
using System.Collections.Generic;

namespace CytoDetectViewer.core.command
{

    public abstract class AbstractCommand : Command
    {
        /// <summary>
        /// Marks a command that leaves the data as it was, so BasicCommandStack.isSaveNeeded
        /// does not count it.
        /// </summary>
        public interface NonDirtying
        {
        }

        /// <summary>
        /// One list shared by every instance, returned by getResult and getAffectedObjects when a
        /// subclass reports nothing.
        /// </summary>
        protected static List<Object> EMPTY_LIST = new List<Object>();

        protected bool isPrepared = false;
        protected bool isExecutable = false;
        protected String description = null;
        protected String label = null;

        protected AbstractCommand()
        {
        }

        protected AbstractCommand(String label)
            : this()
        {
            this.label = label;
        }

        protected AbstractCommand(String label, String description)
            : this(label)
        {
            this.label = label;
            this.description = description;
        }

        /// <summary>
        /// Called once, from canExecute. The base returns false, so BasicCommandStack.execute
        /// disposes a subclass that overrides neither prepare nor canExecute without running it.
        /// </summary>
        protected virtual bool prepare()
        {
            return false;
        }

        public abstract void execute();

        /// <summary>
        /// The first call runs prepare and caches its answer in isExecutable. Later calls return
        /// the cached value even if conditions have changed.
        /// </summary>
        public virtual bool canExecute()
        {
            if (!isPrepared)
            {
                isExecutable = prepare();
                isPrepared = true;
            }

            return isExecutable;
        }

        public virtual bool canUndo()
        {
            return true;
        }

        public virtual List<object> getResult<T>()
        {
            return EMPTY_LIST;
        }

        public virtual List<object> getAffectedObjects<T>()
        {
            return EMPTY_LIST;
        }

        public virtual string getLabel()
        {
            if (label != null)
            {
                return label;
            }
            return "_UI_AbstractCommand_label";
        }

        public virtual void setLabel(String label)
        {
            this.label = label;
        }

        public virtual string getDescription()
        {
            if (description != null)
            {
                return description;
            }

            return "_UI_AbstractCommand_description";
        }

        public virtual void setDescription(String description)
        {
            this.description = description;
        }

        // Command
        public abstract void redo();

        /// <summary>
        /// canUndo returns true, yet this throws. BasicCommandStack.undo catches the
        /// NotSupportedException as a SystemException, logs it and flushes the stack.
        /// </summary>
        public virtual void undo()
        {
            throw new NotSupportedException();
        }

        public virtual void dispose()
        {
        }

        /// <summary>
        /// Wraps this command and the argument in a new compound. Because that compound overrides
        /// chain to append to itself, a.chain(b).chain(c) yields one compound of a, b and c rather
        /// than nested compounds.
        /// </summary>
        public virtual Command chain(Command command)
        {
            ChainedCompoundCommand chainedCompoundCommand = new ChainedCompoundCommand();
            chainedCompoundCommand.append(this);
            chainedCompoundCommand.append(command);
            return chainedCompoundCommand;
        }


        private class ChainedCompoundCommand : CompoundCommand
        {
            public ChainedCompoundCommand()
            {
            }

            public override Command chain(Command c)
            {
                append(c);
                return this;
            }
        }
    }
}
