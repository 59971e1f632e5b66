using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VALNOTEC.Config.Two.Core.Messages;
using MaterialDesignThemes.Wpf;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Views;
using NLog;
using Application.Core.Desktop.Controls;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.Messages;
using Application.Core.Services;
using Application.Core.Models;
using System.Windows.Media;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.Utils;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class MainView : MvxWpfView
    {
        /// <summary>
        /// Views currently held by RootDialog, oldest first; the last entry is the one that should
        /// be visible.
        /// </summary>
        private readonly List<IMvxView> _dialogsOpened;
        /// <summary>
        /// Views queued to close; each one waits in CloseDialogWhenOnTop until it is on top.
        /// </summary>
        private readonly List<IMvxView> _dialogsClosed;
        private readonly List<FrameworkElement> _windows;
        private readonly Stack<TextWithIcon> _messages;
        private readonly ILogger _logger;
        private readonly TimeSpan _messageTime;
        private readonly ICollection<MvxSubscriptionToken> _subscriptionTokens;
        private IMvxMainThreadAsyncDispatcher AsyncDispatcher;

        private MainViewModel _context;
        public MainView()
        {
            InitializeComponent();
            _windows = new List<FrameworkElement>();
            _dialogsOpened = new List<IMvxView>();
            _dialogsClosed = new List<IMvxView>();
            _messages = new Stack<TextWithIcon>();
            _messageTime = TimeSpan.FromSeconds(4);
            _logger = LogManager.GetCurrentClassLogger();

            SnackbarThree.MessageQueue = new SnackbarMessageQueue(_messageTime);

            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // Tokens are kept so Dispose can release these strong subscriptions.
            _subscriptionTokens = new List<MvxSubscriptionToken>
            {
                messenger.SubscribeOnMainThread<SnackBarMessage>(AddMessege, MvxReference.Strong),
                messenger.SubscribeOnMainThread<CloseDialogMessage>(CloseDialog, MvxReference.Strong),
                messenger.SubscribeOnMainThread<CloseAllDialogsMessage>(CloseAllDialogs, MvxReference.Strong),
                messenger.SubscribeOnMainThread<ShowDialogMessage>(ShowDialog, MvxReference.Strong),
                messenger.SubscribeOnMainThread<ShowWindowMessage>(ShowWindow, MvxReference.Strong),
                messenger.SubscribeOnMainThread<CloseWindowMessage>(CloseWindow, MvxReference.Strong),
                messenger.SubscribeOnMainThread<ClearSearchResultsMessage>(ClearSearchResults, MvxReference.Strong),
                messenger.Subscribe<UpdateApplicationMessage>(UpdateApplication, MvxReference.Strong),
                messenger.Subscribe<LoadConfigFromArgsMessage>(LoadArgsConfig, MvxReference.Strong),
                messenger.Subscribe<NewConfigurationMessage>(UpdateLeftMenu, MvxReference.Weak),
                messenger.Subscribe<DoEventsMessage>(DoEvents, MvxReference.Strong)
            };

            LeftMenuListView.SelectionChanged += (s, e) => { };

            Loaded += (s, e) =>
            {
                // LeftMenuGrid_UpdateMargin and CloseDialogWhenOnTop use these two fields, so they
                // rely on the view having loaded.
                _context = DataContext as MainViewModel;
                AsyncDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
            };
        }

        private void DoEvents(DoEventsMessage obj)
        {
            // Invoking an empty delegate at Background priority blocks until queued
            // higher-priority dispatcher work, such as layout and rendering, has run.
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        private async void LoadArgsConfig(LoadConfigFromArgsMessage message)
        {
            var fileService = Mvx.IoCProvider.Resolve<IFileService>();
            var serializationService = Mvx.IoCProvider.Resolve<ISerializeService>();
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var logger = LogManager.GetCurrentClassLogger();

            var args = message.StartupArgs;

            // args[0] is the file path and args[1] is an optional second value; the last argument
            // is true only when the path alone was given.
            if (args.Length > 0)
            {
                logger.Info("Loading configuration file");

                var openConfigurationViewModel = (OpenConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<IOpenConfigurationViewModel>();
                var pathToFile = args[0];

                try
                {
                    // A cfguw file is a wrapper: its embedded configuration is loaded first, then
                    // the wrapper itself is published.
                    if (message.FileExtension == FileExtension.cfguw)
                    {
                        var fileRead = fileService.LoadTextFile(pathToFile);
                        var tempFile = serializationService.Deserialize<TempFileModel>(fileRead);

                        await openConfigurationViewModel.LoadEmiConfiguration(
                            tempFile.SerializedEmiFile,
                            pathToFile,
                            args.Length > 1 ? args[1] : null,
                            args.Length <= 1
                        );

                        messenger.Publish(
                            new InitializeTempFileMessage(
                                this,
                                tempFile
                            )
                        );

                        return;
                    }

                    await openConfigurationViewModel.LoadConfiguration(
                        pathToFile,
                        args.Length > 1 ? args[1] : null,
                        args.Length <= 1
                     );
                }
                catch
                {
                    logger.Error("Cannot load configuration file " + pathToFile);
                    messenger.Publish(
                        new SnackBarMessage(
                            this,
                            SnackBarMessageFactory.AlertMessage(Resource.CanNotLoadFile)
                        )
                    );
                }
            }
        }

        private void UpdateLeftMenu(NewConfigurationMessage message)
        {
            // This subscription is not on the main thread, so the list is updated through its
            // dispatcher.
            LeftMenuListView.Dispatcher.Invoke(() =>
            {
                // Raising Loaded again makes the list rerun its Loaded handlers for the new
                // configuration.
                LeftMenuListView.RaiseEvent(new RoutedEventArgs(LoadedEvent));
                LeftMenuListView.UpdateLayout();
            });
        }

        public void Dispose()
        {
            foreach (var token in _subscriptionTokens)
            {
                token.Dispose();
            }

            Dispose(true);
        }

        private void UpdateApplication(UpdateApplicationMessage message)
        {
            Dispatcher.Invoke(() => { System.Windows.Application.Current.Shutdown(); });
            Process.Start(message.FileName ?? "");
        }

        private void CloseAllDialogs(CloseAllDialogsMessage obj)
        {
            // Bookkeeping is cleared before the host closes, so no earlier dialog is shown again
            // afterwards.
            _dialogsOpened.Clear();
            _dialogsClosed.Clear();
            ModalWindowHelper.OpenedDialogs.Clear();
            CloseHost();
        }

        private void CloseDialog(CloseDialogMessage message)
        {
            // Only the root dialog host is managed here; messages that name another host are
            // ignored.
            if (message.DialogHost != null)
            {
                return;
            }

            // Matched by view model reference, so every opened view bound to that model is closed.
            var dialogs = _dialogsOpened
                .Where(dialog => message.DialogModel == dialog.ViewModel)
                .ToArray();


            for (var i = 0; i < dialogs.Length; i++)
            {
                var dialog = dialogs[i];
                _dialogsClosed.Add(dialog);
                _logger.Info($"Dialog {dialog} queued to close");
                // Waiting runs off the UI thread so this handler returns at once.
                new Task(async () => { await CloseDialogWhenOnTop(dialog); }).Start();
            }
        }

        /// <summary>
        /// Polls every 50 ms until the view is both the last opened one and the content of
        /// RootDialog. Dialogs therefore close only from the top of the stack. The previous dialog
        /// is then shown again.
        /// </summary>
        private async Task CloseDialogWhenOnTop(IMvxView awaitedDialogView)
        {
            CancellationTokenSource? closingDialogToken = new CancellationTokenSource();
            IMvxView? currentHostDialog = null;
            var isOnTop = false;
            while (!closingDialogToken.IsCancellationRequested)
            {
                await AsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    currentHostDialog = RootDialog.DialogContent as IMvxView;
                    isOnTop = _dialogsClosed.Count > 0
                        && _dialogsOpened.Count > 0
                        && currentHostDialog != null
                        && _dialogsOpened.Last() == awaitedDialogView
                        && currentHostDialog == awaitedDialogView;
                }, true);
                if (isOnTop)
                {
                    _logger.Info($"Closing dialog {currentHostDialog}");

                    await AsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                        {
                            _dialogsOpened.Remove(awaitedDialogView);
                            _dialogsClosed.Remove(awaitedDialogView);
                            if (awaitedDialogView is FrameworkElement awaitedFrameworkDialogView)
                            {
                                ModalWindowHelper.OpenedDialogs = new Stack<IDialogWindow>(
                                    ModalWindowHelper.OpenedDialogs.Except(new[]
                                    {
                                        awaitedFrameworkDialogView.DataContext as IDialogWindow,
                                    }).Reverse()
                                );
                            }

                            // RootDialog holds one content at a time, so the new top of
                            // _dialogsOpened is reopened after closing.
                            CloseHost();
                            if (_dialogsOpened.Count > 0)
                            {
                                DialogHostEx.ShowDialog(RootDialog, _dialogsOpened.Last());
                            }
                        },
                        true);
                    closingDialogToken?.Cancel();
                }
                await Task.Delay(TimeSpan.FromMilliseconds(50));
            }
        }

        private void AddMessege(SnackBarMessage message)
        {
            var converter = new BrushConverter();
            Brush? brush = null;

            if (message.SnackBarMessageModel.IconForeground != null)
            {
                // The colour arrives as a string, such as "Red" or "#FF0000"; BrushConverter
                // throws on text it cannot parse.
                brush = (Brush?)converter.ConvertFromString(message.SnackBarMessageModel.IconForeground);
            }

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var textWithIcon = new TextWithIcon
                {
                    Text = message.SnackBarMessageModel.Message,
                    IconName = message.SnackBarMessageModel.IconName,
                    IconForeground = brush
                };

                try
                {
                    // The stack holds texts shown in the last 4 seconds; the same text as the top
                    // one is dropped, so two equal alerts within 4 s appear once.
                    if (_messages.Count > 0 && _messages.Peek().Text == textWithIcon.Text)
                    {
                        return;
                    }
                }
                catch
                {
                    // ignored
                }

                _messages.Push(textWithIcon);
                SnackbarThree.MessageQueue.Enqueue(_messages.Peek(), false);
                Task.Run(() =>
                {
                    // Each entry is removed after the same 4 s the snackbar shows it.
                    Thread.Sleep(_messageTime);
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        var remaining = _messages.Where(m => !Equals(m, textWithIcon)).Reverse().ToList();
                        _messages.Clear();
                        foreach (var remainingMessage in remaining)
                        {
                            _messages.Push(remainingMessage);
                        }
                    });
                });
            });
        }

        private void ShowDialog(ShowDialogMessage message)
        {
            if (message.DialogHost != null)
            {
                return;
            }

            // While any opened dialog stays on top, new dialogs are not shown.
            if (ModalWindowHelper.OpenedDialogs.Any(d => d.StaysOnTop))
            {
                return;
            }

            // if last dialog is same, don't open it
            if (_dialogsOpened.Any())
            {
                var lastDialogModelType = _dialogsOpened.Last().GetType();
                var messageDialogModelType = message.DialogModel.GetType();
                // A view of the same type as the top one is not opened twice, except for info
                // dialogs, which may stack.
                if (lastDialogModelType == messageDialogModelType && message.DialogContext.GetType() != typeof(InfoDialogViewModel))
                {
                    return;
                }
            }

            // A fresh queue drops pending snackbar messages before the dialog appears.
            SnackbarThree.MessageQueue = new SnackbarMessageQueue(_messageTime); // clear all messages queue
            _dialogsOpened.Add(message.DialogModel);
            if (message.DialogModel is FrameworkElement)
            {
                // Only framework-element views are registered.
                ModalWindowHelper.OpenedDialogs.Push(message.DialogContext);
            }

            // The earlier dialog stays in _dialogsOpened and is shown again when this one closes.
            CloseHost();
            _logger.Info($"Opening dialog {message.DialogModel}");
            DialogHostEx.ShowDialog(RootDialog, message.DialogModel);
        }

        private void CloseHost()
        {
            if (RootDialog.IsOpen)
            {
                RootDialog.IsOpen = false;
                ClearRightMenuFocus();
            }
        }

        private void ShowWindow(ShowWindowMessage message)
        {
            if (!(message.FrameworkElement is MvxWindow window))
            {
                return;
            }

            // Only one window per type is kept; a repeated request restores and activates the
            // existing one.
            var element = _windows.FirstOrDefault(w => w.GetType() == window.GetType());
            if (element is MvxWindow existingWindow)
            {
                if (existingWindow.WindowState == WindowState.Minimized)
                {
                    existingWindow.WindowState = WindowState.Normal;
                }

                existingWindow.Activate();
                return;
            }

            _windows.Add(window);
            window.ShowActivated = true;
            window.Show();
        }

        private void CloseWindow(CloseWindowMessage message)
        {
            if (!(message.FrameworkElement is MvxWindow))
            {
                return;
            }

            // Removing it lets a window of this type be shown again later.
            _windows.Remove(message.FrameworkElement);
        }

        private void LeftMenuGrid_UpdateMargin(object sender, RoutedEventArgs e)
        {
            // The margin is 0 only when tabs are hidden and the menu is not force-hidden;
            // otherwise the hidden-menu width is kept free.
            MainElements.Margin = new Thickness(
                _context.TabsHidden
                && !_context.ForceLeftMenuHidden
                    ? 0
                    : Constants.LeftMenuHiddenWidth,
                0,
                0,
                0);
            // The visible state is remembered only while the menu is not force-hidden.
            if (!_context.ForceLeftMenuHidden)
            {
                _context.WasMenuShownOnForceHide = !_context.TabsHidden;
            }
        }

        private void ClearRightMenuFocus()
        {
        }

        private void ClearSearchResults(ClearSearchResultsMessage message)
        {
            // Reuses the clear-button handler so both paths behave the same.
            SearchFieldButtonClear_Click(message.Sender, new RoutedEventArgs(KeyUpEvent, message.Sender));
        }

        private void SearchFieldButtonClear_Click(object sender, RoutedEventArgs e)
        {
            SearchField.Clear();

            // A synthetic Escape key-up lets KeyUp handlers react as if the user pressed Escape.
            var keyEventArgs = new KeyEventArgs(
                Keyboard.PrimaryDevice,
                Keyboard.PrimaryDevice.ActiveSource,
                0,
                Key.Escape);

            keyEventArgs.RoutedEvent = KeyUpEvent;
            keyEventArgs.Source = e.Source;
            SearchField.RaiseEvent(keyEventArgs);

            SearchField.Focus();
        }
    }
}
