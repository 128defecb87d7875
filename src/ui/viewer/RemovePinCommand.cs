/*
 * Removes a pin from its container, the pin list and both annotation lists as an undoable step.
 * Each list index is saved so undo can insert things back where they were. redo reruns execute,
 * which reads fresh indexes each time. The result list is empty after execute and holds the pin
 * after undo.
 */
using CytoDetectViewer.core.command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class RemovePinCommand : AbstractCommand
    {
        private Pin pin;

        private List<Pin> pinCollection;

        private List<Annotation> annotationCollection;

        private Collection<Annotation> filteredCollection;

        private int pinIndex = 0;

        private int annotationIndex = 0;

        private int filteredIndex = 0;

        private List<Object> resultantObjects = new List<Object>();

        public RemovePinCommand(Pin pin, List<Pin> pinCollection, List<Annotation> annotationCollection, Collection<Annotation> filteredCollection)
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
            // Each index is read just before its Remove and reused by undo's Insert, so each list
            // must hold the pin or annotation when this runs.
            pinIndex = pinCollection.IndexOf(pin);
            pin.RemoveFromContainer();
            pinCollection.Remove(pin);

            annotationIndex = annotationCollection.IndexOf(pin.Annotation);
            annotationCollection.Remove(pin.Annotation);
            // Renumber runs on the full annotation list after the removal and again in undo after
            // reinsertion; the filtered list is never passed to it.
            Annotation.Renumber(annotationCollection);

            filteredIndex = filteredCollection.IndexOf(pin.Annotation);
            filteredCollection.Remove(pin.Annotation);

            resultantObjects.Clear();
        }

        public override void undo()
        {
            pin.AddToContainer();
            pinCollection.Insert(pinIndex, pin);

            annotationCollection.Insert(annotationIndex, pin.Annotation);

            filteredCollection.Insert(filteredIndex, pin.Annotation);
            Annotation.Renumber(annotationCollection);

            resultantObjects.Clear();
            resultantObjects.Add(pin);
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
