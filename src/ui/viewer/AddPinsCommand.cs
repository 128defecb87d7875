/*
 * Builds a CompoundCommand that holds one AddPinCommand per given pin, in list order. Every child
 * shares the same pin, annotation and filtered lists. An empty pin list adds no child commands.
 */
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CytoDetectViewer.ui.viewer
{
    public class AddPinsCommand : CompoundCommand
    {
        public AddPinsCommand(List<Pin> pins, List<Pin> pinCollection, List<Annotation> annotationCollection, Collection<Annotation> filteredCollection)
        {
            foreach (Pin pin in pins)
            {
                commandList.Add(new AddPinCommand(pin, pinCollection, annotationCollection, filteredCollection));
            }
        }
    }
}
