/*
 * Builds a CompoundCommand with one RemovePinCommand per given pin, in list order, all sharing the
 * same pin, annotation and filtered lists. Each child saves its own indexes when it runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class RemovePinsCommand : CompoundCommand
    {
        public RemovePinsCommand(List<Pin> pins, List<Pin> pinCollection, List<Annotation> annotationCollection, Collection<Annotation> filteredCollection)
        {
            foreach(Pin pin in pins)
            {
                commandList.Add(new RemovePinCommand(pin, pinCollection, annotationCollection, filteredCollection));
            }
        }
    }
}
