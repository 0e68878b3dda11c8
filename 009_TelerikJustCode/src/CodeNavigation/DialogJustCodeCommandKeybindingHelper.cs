/*
 * Gives a WPF dialog window the editor's keyboard shortcuts for registered commands.
 * GetAllCommandGestures reads the ICommandRegistry from the service container and converts each
 * command's cached bindings into KeyGestures through VsBindingToKeyGestureHelper.Convert. Each
 * usable gesture list is paired with a new DelegateCommand whose action calls Execute with the
 * container. SetInputBindingsForJustCommandCommands then registers each such command on the window
 * and adds one InputBinding per gesture.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CodeNavigation
{
    /// <summary>
    /// For creating and setting the Inputs and Commands for the Dialogs
    /// </summary>
    public static class DialogJustCodeCommandKeybindingHelper
    {
        /// <summary>
        /// Sets the inputs.
        /// </summary>
        /// <param name="wpfWindow">The WPF window.</param>
        public static void SetInputBindingsForJustCommandCommands(Window wpfWindow, IJustCodeServiceContainer serviceContainer)
        {
            // A null window gets no bindings, and the registry is not queried at all.
            if (wpfWindow != null)
            {
                 var gestures = GetAllCommandGestures(serviceContainer);
                 foreach (var gesture in gestures)
                 {
                     wpfWindow.CommandBindings.Add(new CommandBinding(gesture.Key));
                     foreach (var innerGesture in gesture.Value)
                     {
                         // Each gesture becomes its own InputBinding on the same command, so a
                         // command with two convertible shortcuts answers to both.
                         wpfWindow.InputBindings.Add(new InputBinding(gesture.Key, innerGesture));
                     }
                 }
            }
        }

        /// <summary>
        /// Gets all command gestures.
        /// </summary>
        /// <returns>Dictinory with all Keys</returns>
        private static Dictionary<ICommand, IEnumerable<KeyGesture>> GetAllCommandGestures( IJustCodeServiceContainer serviceContainer)
        {
            var result = new Dictionary<ICommand, IEnumerable<KeyGesture>>();
            var commandRegistry = serviceContainer.GetService<ICommandRegistry>();

            foreach (var dynamicCommand in commandRegistry.VSCommands)
            {
                Action action = null;
                // Commands with no cached bindings are skipped and get no entry.
                if (dynamicCommand.CachedBindings != null)
                {
                    var gestures = new List<KeyGesture>();
                    foreach (var cachedBinding in dynamicCommand.CachedBindings)
                    {
                        var keyBinding = cachedBinding.ToString();
                        var keyGesture = VsBindingToKeyGestureHelper.Convert(keyBinding);
                        // Bindings that Convert cannot parse come back null and are dropped, so a
                        // command whose bindings all fail gets no entry.
                        if (keyGesture != null)
                        {
                            gestures.Add(keyGesture);
                        }
                    }

                    if (gestures.Count > 0)
                    {
                        if (action == null)
                        {
                            action = () => dynamicCommand.Execute(serviceContainer);
                        }

                        // Each entry gets a fresh command object as its key.
                        var command = new DelegateCommand(action);
                        result.Add(command, gestures);
                    }
                }
            }

            return result;
        }

      
    }

}
