using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio
{
    /// <summary>
    /// Dokument zawierający podgląd danych dla odnośnika automatycznego
    /// </summary>
    class AutoDataPreviewDocument : DataPreviewDocument, ITranslatableControl
    {
        /// <summary>
        /// Poziom odnośnika automatycznego.
        /// </summary>
        private int level;
        /// <summary>
        /// Poziom odnośnika automatycznego.
        /// </summary>
        public int Level { get { return level; } }

        /// <summary>
        /// Czy są wyświetlane dane dla nieskompilowanego podfiltra.
        /// </summary>
        private bool macroMode;
        /// <summary>
        /// Czy są wyświetlane dane dla nieskompilowanego podfiltra.
        /// </summary>
        public bool MacroMode { get { return macroMode; } }

        /// <summary>
        /// Cache widoków danych.
        /// </summary>
        private readonly List<IDataView> viewCache = new List<IDataView>();

        /// <summary>
        /// Obiekt zapewniający dane dla podglądu.
        /// </summary>
        private AutoPreviewCreator previewProvider;

        /// <summary>
        /// Informacja, czy opcja wyświetlania nazwy i rozdzielczości w podglądzie jest włączona.
        /// </summary>
        private bool viewShowInfo = true;
        /// <summary>
        /// Informacja, czy opcja wyświetlania nazwy i rozdzielczości w podglądzie jest włączona.
        /// </summary>
        public bool ViewShowInfo
        {
            get { return viewShowInfo; }
            set
            {
                if (viewShowInfo != value)
                {
                    viewShowInfo = value;
                    if (dataView != null)
                    {
                        dataView.ShowViewInfo = viewShowInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Informacja, czy opcja wyświetlania indeksów tablic jest włączona.
        /// </summary>
        private bool viewShowArrayIndices;
        /// <summary>
        /// Informacja, czy opcja wyświetlania indeksów tablic jest włączona.
        /// </summary>
        public bool ViewShowArrayIndices
        {
            get { return viewShowArrayIndices; }
            set
            {
                if (viewShowArrayIndices != value)
                {
                    viewShowArrayIndices = value;
                    // Array indexing applies only to image views. For other view types only the
                    // stored value changes, and it is applied later in RecreatePreview.
                    ImageView imageView = dataView as ImageView;
                    if (imageView != null)
                    {
                        imageView.IsIndexingEnabled = viewShowArrayIndices;
                    }
                }
            }
        }

        /// <summary>
        /// Wiadomość windowsowa wysyłana przez dokument, gdy zajdzie zmiana podglądu wymagająca przebudowy
        /// </summary>
        private const uint WM_APP_DELAYED_UPDATE = 0x8101;

        /// <summary>
        /// Wysyła wiadomość do okna.
        /// </summary>
        /// <param name="hWnd">hWnd okna, do którego ma być wysłana wiadomość.</param>
        /// <param name="msg">Identyfikator wysyłanej wiadomości.</param>
        /// <param name="wParam">Argument wiadomości.</param>
        /// <param name="lParam">Argument wiadomości.</param>
        /// <returns>Wartość zwrócona, jeśli uda się wysłać wiadomość, a false w przeciwnym przypadku.</returns>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Id wiadomości zlecającej aktualizację podglądu !DataHandlerND.
        /// </summary>
        private int delayedUpdateId = 0;

        /// <summary>
        /// Obsługa wiadomości oknowych.
        /// </summary>
        /// <param name="m">Wiadomość do przetworzenia.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case (int) WM_APP_DELAYED_UPDATE:
                {
                    int id = m.WParam.ToInt32();
                    // Acts only on the most recently posted message. Stale posts, and posts made
                    // before a direct RecreatePreview bumped the id, are dropped.
                    if (delayedUpdateId == id)
                        RecreatePreview();
                    break;
                }

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Zapisuje stan wewnętrzny widoku danych do lokalnych i instancjonowanych atrybutów widoku danych.
        /// </summary>
        private void SaveDataViewOptions()
        {
            if (dataView == null)
            {
                return;
            }
            this.viewShowInfo = dataView.ShowViewInfo;
            ImageView imageView = dataView as ImageView;
            if (imageView != null)
            {
                this.viewShowArrayIndices = imageView.IsIndexingEnabled;
            }
            foreach (var port in dataView.Ports)
            {
                previewProvider.SetPortViewFlags(port.OriginalPort, level, dataView.GetPortFlags(port));
            }
        }

        /// <summary>
        /// Tworzy od nowa podgląd wyświetlany w dokumencie.
        /// </summary>
        private void RecreatePreview()
        {
            // Options must be read back from the outgoing view before it is replaced, or changes
            // the user made in the view would be lost. Per-port flags go to the provider, keyed by
            // original port and level.
            SaveDataViewOptions();

            var newView = CreateNewView();

            if (newView != null)
            {
                newView.ShowViewInfo = viewShowInfo;
                ImageView imageView = newView as ImageView;
                if (imageView != null)
                {
                    imageView.IsIndexingEnabled = viewShowArrayIndices;
                }
            }

            // When there was no view and there still is none, nothing is swapped and the view-type
            // change is not raised.
            if (dataView != null || newView != null) 
            {
                // The reference is kept because ReplaceViewInDocument changes dataView, and the
                // old view still needs clearing and unhooking afterwards.
                var currentView = dataView;
                if (dataView != null)
                {
                    parentPanel.OnBeforeDataViewRemoved(this, dataView);
                }
                ReplaceViewInDocument(newView);
                if (currentView != null)
                {
                    currentView.Clear();
                    // Handlers are detached before the view is cached, so a cached view cannot
                    // raise port events into this document. CreateNewView attaches them again when
                    // the view is reused.
                    currentView.PortAdded -= newView_PortAdded;
                    currentView.PortRemoved -= newView_PortRemoved;
                    viewCache.Add(currentView);
                }
                // Reached when CreateNewView returned null, so the document is left with no view.
                if (dataView == null)
                {
                    ResetControls();
                }

                OnDataViewTypeChanged();
            }

            UpdateDocumentText();
            UpdateEmptyTip();
            // Advances the token so that any WM_APP_DELAYED_UPDATE still queued carries an old id
            // and is ignored in WndProc. The mask keeps the id within 30 bits, so after 1073741823
            // it wraps to 0 and never turns negative.
            delayedUpdateId = (delayedUpdateId + 1) & ((1 << 30) - 1);
        }

        /// <summary>
        /// Tworzy widok danych.
        /// </summary>
        /// <returns>Nowy widok danych lub null, jeśli nie jest możliwe wyświetlenie wybranych danych.</returns>
        private IDataView CreateNewView()
        {
            AutoPreviewCreator.PreviewLayout layout = previewProvider.GetLayout(level);
            if (layout == null || layout.IsEmpty)
            {
                return null;
            }
            IDataView view = null;
            bool isViewCreated = false;
            try
            {
                Type viewType = layout.GetDataViewType();
                // A layout whose data has no matching view type leaves the document empty.
                if (viewType == null)
                {
                    return null;
                }
                
                // Pobieranie z cache'a
                IDataView viewFromCache = viewCache.Find(v => v.GetType() == viewType);
                if (viewFromCache != null)
                {
                    viewCache.Remove(viewFromCache);
                    view = viewFromCache;
                }
                else
                {
                    view = DataHandlerManager.Instance.CreateDataView(viewType);
                }
                view.PortAdded += newView_PortAdded;
                view.PortRemoved += newView_PortRemoved;
                // Port events and redraws are suspended while the ports are added one by one.
                // ResumePortEvents(true) afterwards delivers the port notifications in one go.
                view.SuspendPortEvents();
                view.SuspendUpdate();
                view.Quality = AVSSettings.Instance.Options.PreviewsSettings.PreviewQuality;
                // A reused view may still hold state from its previous use, so its state is reset
                // before new ports are added.
                view.ResetViewState();
                foreach (var port in layout.InstancedPorts)
                {
                    // Ports the view type cannot show are skipped, so the view may end up with
                    // fewer ports than the layout lists.
                    if (view.IsPortSupported(port))
                    {
                        view.AddPort(port);
                        view.SetPortFlags(port, previewProvider.GetPortViewFlags(port.OriginalPort, level));
                    }
                }
                view.ResumeUpdate();
                view.ResumePortEvents(true);
                // Set only after all setup succeeded. If an exception occurs earlier, the finally
                // block clears, unhooks and disposes the view, and the exception still propagates.
                isViewCreated = true;
            }
            finally
            {
                // Jak coś nie wyjdzie i jest tworzony ręcznie DataView, to on nie zostanie sam usunięty.
                if (view != null && !isViewCreated)
                {
                    view.Clear();
                    view.PortAdded -= newView_PortAdded;
                    view.PortRemoved -= newView_PortRemoved;
                    view.Dispose();
                    view = null;
                }
            }

            return view;
        }

        /// <summary>
        /// Zainicjalizowanie dokumentu.
        /// </summary>
        /// <param name="parentPanel">Panel, w którym jest wyświetlany dokument.</param>
        /// <param name="level">Poziom odnośnika automatycznego.</param>
        public AutoDataPreviewDocument(DataPreviewsPanel parentPanel, int level, bool macroMode)
            : base(parentPanel)
        {
            this.level = level;
            this.macroMode = macroMode;
            // The provider is chosen by mode. It must be set before RecreatePreview, which reads
            // the layout from it.
            this.previewProvider = parentPanel.GetAutoPreviewProvider(this.macroMode);
            previewProvider.SelectionChanged += previewProvider_SelectionChanged;
            // Builds the first view straight away, so the document never waits for a selection
            // change to show data.
            RecreatePreview();
            Translator.RegisterTranslation(this);
        }

        /// <summary>
        /// Wykonuje zadania związne z usunięciem obiektu, które nie są pobierane z listy oczekoiwania.
        /// </summary>
        /// <param name="disposing">Informacja, czy wywołanie następuje z Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Translator.UnregisterTranslation(this);
                if (previewProvider != null)
                {
                    previewProvider.SelectionChanged -= previewProvider_SelectionChanged;
                }
                // Cached views are not inside the document, so they are disposed here. The active
                // view is left to the base class.
                foreach (var view in viewCache)
                {
                    view.Dispose();
                }
                viewCache.Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Obsługa zdarzenia zmiany zaznaczenia filtra, dla którego wyświetlane są podglądy.
        /// </summary>
        /// <param name="sender">Komponent ,który wywołał zdarzenie.</param>
        /// <param name="e">Parametry</param>
        private void previewProvider_SelectionChanged(object sender, AutoPreviewCreator.SelectionChangedEventArgs e)
        {
            if (e.RequiresUpdate)
            {
                RecreatePreview();
            }
            else
            {
                // Instead of rebuilding at once, a token is posted to the message queue. If
                // several selection changes arrive before the queue is pumped, each one bumps the
                // id, and only the last posted message still matches when it is handled.
                delayedUpdateId = (delayedUpdateId + 1) & ((1 << 30) - 1);
                // Reading Handle creates the window handle if it does not exist yet. PostMessage
                // returns at once, so the rebuild runs later on the UI thread.
                PostMessage(this.Handle, WM_APP_DELAYED_UPDATE, new IntPtr(delayedUpdateId), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Obsługa zdarzenia usunięcia z widoku danych podglądanej instancji portu.
        /// </summary>
        /// <param name="sender">Obiekt zgłaszający zdarzenie</param>
        /// <param name="e">Parametry</param>
        private void newView_PortRemoved(object sender, PortRemovedEventArgs e)
        {
            parentPanel.OnPreviewRemoved(e.Port);
            // Only when the active view loses its last port: the view is then cached and the
            // document shows its empty state. Removals raised by other views only notify the
            // panel.
            if (dataView != null && dataView == sender && dataView.IsEmpty)
            {
                // Options are saved before the view is detached, for the same reason as in
                // RecreatePreview.
                SaveDataViewOptions();
                var currentView = dataView;
                parentPanel.OnBeforeDataViewRemoved(this, dataView);
                ReplaceViewInDocument(null);
                currentView.Clear();
                currentView.PortAdded -= newView_PortAdded;
                currentView.PortRemoved -= newView_PortRemoved;
                viewCache.Add(currentView);
                ResetControls();
                OnDataViewTypeChanged();

                UpdateDocumentText();
                UpdateEmptyTip();
            }
        }

        /// <summary>
        /// Obsługa zdarzenia dodania do podglądu instancji portu.
        /// </summary>
        /// <param name="sender">Obiekt zgłaszający zdarzenie</param>
        /// <param name="e">Parametry</param>
        private void newView_PortAdded(object sender, PortModifiedEventArgs e)
        {
            parentPanel.OnPreviewAdded(this, e.Port, e.IsDataUpdated);
        }

        /// <summary>
        /// Aktualizuje tekst w dokumencie.
        /// </summary>
        public void UpdateDocumentText()
        {
            string autoViewBaseText;
            if (macroMode)
            {
                autoViewBaseText = Translator.Tr("Macrofilter View");
            }
            else
            {
                // Level is zero-based and shown one-based, so level 0 appears as "#1".
                autoViewBaseText = String.Format("{0} #{1}", Translator.Tr("Auto View"), level + 1);
            }

            string docText;
            if (IsEmpty)
            {
                if (previewProvider.IsSelectionEmpty) docText = autoViewBaseText;
                else docText = string.Format("{0} [{1}]", Translator.Tr("No data to view"), autoViewBaseText);
                // An empty string here and null in the filled branch select different tooltip
                // behaviour in the base class.
                toolTipText = String.Empty;
            }
            else
            {
                int count = dataView.PortCount;
                // When IsEmpty is false, at least one port is assumed. The title names the first
                // port. For example, with 3 ports the title reads "Name (+2) [Auto View #1]".
                var de = dataView.Ports.First();
                if (count > 1)
                {
                    docText = String.Format("{0} (+{1}) [{2}]", de.OriginalPort.Name, count - 1, autoViewBaseText);
                }
                else
                {
                    docText = String.Format("{0} [{1}]", de.OriginalPort.Name, autoViewBaseText);
                }
                toolTipText = null;
            }

            // Assigns the title only when it changes, to avoid needless title updates.
            if (this.Text != docText)
            {
                this.Text = docText;
            }
        }

        /// <summary>
        /// Aktualizacja tekstu w pustej etykiecie.
        /// </summary>
        private void UpdateEmptyTip()
        {
            if (IsEmpty)
            {
                if (macroMode)
                {
                    SetEmptyTipText(Translator.Tr("No image data to view"), Translator.Tr("in current macrofilter"));
                }                
                else if (previewProvider.IsSelectionEmpty)
                {
                    SetEmptyTipText(Translator.Tr("Select filter in editor"), Translator.Tr("to preview data"));
                }
                else
                {
                    // Level 0 is the primary preview. Higher levels describe the lack of
                    // additional data.
                    SetEmptyTipText(level == 0 ? Translator.Tr("No image data to view") : Translator.Tr("No additional data to view"), Translator.Tr("in selected filter"));
                }
            }
        }

        /// <summary>
        /// Wykonuje tłumaczenie warstwy interfejsu aplikacji.
        /// </summary>
        public void Retranslate()
        {
            // Translator may still call this after disposal, so the method returns early then.
            if (IsDisposed)
            {
                return;
            }
            UpdateEmptyTip();
            UpdateDocumentText();
        }

        /// <summary>
        /// Tworzy obiekt dokumentu na podstawie jego deskryptora.
        /// </summary>
        /// <returns>Deskryptor dokumentu.</returns>
        public override IDataPreviewDocumentDescriptor CreateDescriptor()
        {
            // Reads back the current view options first, so the descriptor stores what the user
            // sees.
            SaveDataViewOptions();
            return new AutoDataPreviewDocumentDescriptor(level, macroMode, viewShowInfo, viewShowArrayIndices);
        }
    }
}
