/*
 * Adds one pin to the view and to its lists as an undoable step. execute attaches the pin to its
 * container, appends it to the pin list, and appends its annotation to both annotation lists. undo
 * reverses each of those four changes, and redo runs execute again. The result list holds the pin
 * after execute or redo and is empty after undo.
 */
using CytoDetectViewer.core.command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class AddPinCommand : AbstractCommand
    {
        private Pin pin;

        private List<Pin> pinCollection;

        private List<Annotation> annotationCollection;

        private Collection<Annotation> filteredCollection;

        /// <summary>
        /// Shared by execute and undo, and cleared on every call, so it reflects only the latest
        /// step.
        /// </summary>
        private List<Object> resultantObjects = new List<Object>();

        public AddPinCommand(Pin pin, List<Pin> pinCollection, List<Annotation> annotationCollection, Collection<Annotation> filteredCollection)
        {
            this.pin = pin;
            this.pinCollection = pinCollection;
            this.annotationCollection = annotationCollection;
            this.filteredCollection = filteredCollection;
        }

        protected override bool prepare()
        {
            return true;
        }

        public override void execute()
        {
            pin.AddToContainer();
            pinCollection.Add(pin);
            annotationCollection.Add(pin.Annotation);
            filteredCollection.Add(pin.Annotation);

            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override void undo()
        {
            pin.RemoveFromContainer();
            pinCollection.Remove(pin);
            annotationCollection.Remove(pin.Annotation);
            filteredCollection.Remove(pin.Annotation);

            resultantObjects.Clear();
        }

        public override void redo()
        {
            execute();
        }

        public override List<object> getResult<T>()
        {
            return resultantObjects;
        }
    }
}
