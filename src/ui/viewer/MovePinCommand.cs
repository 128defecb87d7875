/*
 * Records a pin drag as an undoable step, with both positions and both last-person values passed
 * in. execute makes no change. undo writes the old position and person, redo writes the new ones,
 * and both leave the pin as the only result.
 */
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;
using System;
using System.Collections.Generic;
using System.Windows;

namespace CytoDetectViewer.ui.viewer
{
    public class MovePinCommand : AbstractCommand
    {
        private Pin pin;

        private Point newPosition;

        private Point oldPosition;

        private string newPerson;

        private string oldPerson;

        private List<Object> resultantObjects = new List<Object>();

        public MovePinCommand(Pin pin, Point newPosition, Point oldPosition, string newPerson, string oldPerson)
        {
            this.pin = pin;
            this.newPosition = newPosition;
            this.oldPosition = oldPosition;
            this.newPerson = newPerson;
            this.oldPerson = oldPerson;
        }

        protected override bool prepare()
        {
            return true;
        }

        /// <summary>
        /// Nothing is applied here, so the pin keeps whatever position it has when this runs.
        /// MoveTracker moves a pin live during a drag and reports an OldPosition and NewPosition of
        /// the kind this command takes.
        /// </summary>
        public override void execute()
        {
        }

        public override void undo()
        {
            pin.Position = oldPosition;
            pin.Annotation.LastPerson = oldPerson;
            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override void redo()
        {
            pin.Position = newPosition;
            pin.Annotation.LastPerson = newPerson;
            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override List<object> getResult<T>()
        {
            return resultantObjects;
        }
    }
}
