/*
 * Drives the main window of a converter with several tools: an IDE converter, a mapper, a prop
 * placer, an IPL combiner and a TXD folder clean-up. Drop, browse, checkbox, slider and text
 * handlers copy most choices into Properties.Settings.Default and save at once. They color an
 * input green when its path checks out, and the Start buttons are enabled from those colors or,
 * for the prop placer, from the saved settings. The lockEvents flag stays true until
 * InitializeComponent has run, so handlers ignore changes made while the window is built. Loaded
 * recolors inputs from the saved settings and creates progressHandler, which the IDE converter,
 * mapper and prop placer are given for progress reports.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GTAConverter;

public partial class MainWindow
{
    /// <summary>
    /// Created in MainWindow1_Loaded, so it is null until the window has loaded. A
    /// Progress&lt;int&gt; built on the UI thread posts each report back to that thread, which lets
    /// reports made from other threads set progressBarBig.Value.
    /// </summary>
    public Progress<int> progressHandler;
    /// <summary>
    /// True while the constructor runs InitializeComponent, where setting control values can raise
    /// Checked, ValueChanged and TextChanged events. The handlers test it so those events neither
    /// write settings nor run validation; the constructor clears it afterwards.
    /// </summary>
    private bool lockEvents = true;

    private static string label { get; set; }

    public MainWindow()
    {
        // Sets the UI thread's culture, so number parsing and formatting on this thread, such as
        // UInt32.Parse in ConvertIDE, use en-US rules, e.g. '.' as the decimal separator.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");

        InitializeComponent();
        label = "test";
        lockEvents = false;
    }

    /// <summary>
    /// Builds an IDEConverter from the IDE tab's controls and calls its Convert with
    /// progressHandler. The source file is checked again here, and an ArgumentException is thrown
    /// when it is missing. UInt32.Parse throws FormatException or OverflowException unless the ID
    /// box holds a whole number from 0 to 4294967295.
    /// </summary>
    private void ConvertIDE()
    {

        if (!File.Exists(textBox_IDECON_IDEFILE.Text))
            throw new ArgumentException("Source File does not exist");
        // Output goes to SA_ide\SA\ under the program folder. Each TOBJ slider is passed as a
        // three-element array of its Minimum, current Value and Maximum, in that order; e.g. a
        // slider with range 0 to 23 set to 6 gives [0, 6, 23]. Convert.ToInt32 rounds a double to
        // the nearest integer with ties to even, so 6.5 becomes 6. The Write flags pass the
        // nullable IsChecked as is, while overwriteOld takes .Value.
        var converter = new IDEConverter()
        {
            OutFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SA_ide\\SA\\"),
            SourceFilePath = textBox_IDECON_IDEFILE.Text,
            WriteObjs = checkBox_IDECON_objs.IsChecked,
            WriteTobj = checkBox_IDECON_tobj.IsChecked,
            WriteAnime = checkBox_IDECON_anim.IsChecked,
            Write2dfx = checkBox_IDECON_2dfx.IsChecked,
            WriteMlo = checkBox_IDECON_mlo.IsChecked,
            WriteTxdp = checkBox_IDECON_txdp.IsChecked,
            CutLongNames = checkBox_IDECON_cutname.IsChecked,
            overwriteOld = checkBox_IDECON_overwrite.IsChecked.Value,
            IdStart = UInt32.Parse(textBox_IDECON_ID.Text),
            TobjFrom = [Convert.ToInt32(slider_IDECON_TOBJ_start.Minimum), Convert.ToInt32(slider_IDECON_TOBJ_start.Value), Convert.ToInt32(slider_IDECON_TOBJ_start.Maximum)],
            TobjTo = [Convert.ToInt32(slider_IDECON_TOBJ_end.Minimum), Convert.ToInt32(slider_IDECON_TOBJ_end.Value), Convert.ToInt32(slider_IDECON_TOBJ_end.Maximum)],
            Tobjvariaton = Convert.ToInt32(slider_IDECON_TOBJ_variation.Value)
        };
        converter.Convert(progressHandler);
    }

    /// <summary>
    /// Collects the mapper options from the labels, text boxes and checkboxes, then awaits
    /// Mapper.Convert. Because it is async void, the click handler gets control back at the first
    /// await. Any exception from Convert is shown in a message box and does not reach the caller.
    /// </summary>
    private async void StartMapping()
    {
        // The label Content is cast to string, so each mapper label has to hold a path string or
        // null.
        var mapper = new Mapper()
        {
            IdeFile = (string)label_MAPPER_IDEFILE.Content,
            IplFile = (string)label_MAPPER_IPLFILE.Content,
            LodFile = (string)label_MAPPER_LODFILE.Content,
            StreamFile = (string)label_MAPPER_STREAMFILE.Content,
            ModelPath = textBox_MAPPER_modelpath.Text,
            CreateModelSubfolder = checkBox_MAPPER_txdsubfolder.IsChecked.Value
        };

        FileInfo fileInfo = new FileInfo(mapper.LodFile);
        // The output name comes from the LOD file's name without its extension, placed in SA under
        // the program folder; e.g. a LodFile of C:\maps\city_lod.ipl gives <base>\SA\city_lod,
        // with no extension.
        mapper.OutputFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SA\\" + Path.GetFileNameWithoutExtension(fileInfo.Name));
        mapper.OverwriteOld = checkBox_MAPPER_overwrite.IsChecked.Value;
        mapper.CutLongNames = checkBox_MAPPER_cutname.IsChecked.Value;
        mapper.DffTxdList = checkBox_MAPPER_dfftxdlist.IsChecked.Value;
        mapper.WriteEmptyTxd = checkBox_MAPPER_emptytxd.IsChecked.Value;
        // The LOD ID is saved as a long but read here as an int, so a value above int.MaxValue
        // or text that is no number stops the start with a message.
        if (!int.TryParse(textBox_MAPPER_LOD_ID.Text, out int startID))
        {
            MessageBox.Show("The LOD ID must be a whole number up to " + int.MaxValue + ".", "LOD ID", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        mapper.StartID = startID;
        // Cuts the file name off OutputFile by its length and appends txd, so textures go to a txd
        // folder beside the output. For example, <base>\SA\city_lod minus 'city_lod' leaves
        // <base>\SA\, which gives <base>\SA\txd.
        mapper.TextureOutputPath = Path.Combine(mapper.OutputFile.Substring(0, mapper.OutputFile.Length - new FileInfo(mapper.OutputFile).Name.Length), "txd");
        try
        {
            // The await resumes on the UI thread, so the message box after a failure is shown from
            // there.
            await mapper.Convert(progressHandler);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Mapper", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Builds a PropPlacer and fills its rename list from the saved rename-list file when that file
    /// exists. It then picks one of four Convert overloads from the two mass checkboxes. Errors
    /// thrown by Convert or Directory.GetFiles are shown in a message box, and the returned task
    /// then completes normally.
    /// </summary>
    private async Task StartPropPlacer()
    {
        // Output goes to the Prop folder under the program folder, named from the output-name box.
        // RenameList starts empty and stays empty when no rename file exists.
        PropPlacer placer = new()
        {
            overweriteOld = checkBox_PROP_overwrite.IsChecked.Value,
            writeAsBinary = checkBox_PROPS_binary.IsChecked.Value,
            outPutDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Prop"),
            outPutFileName = textBox_PROPS_OUTNAME.Text,
            RenameList = new Dictionary<string, string>()
        };

        // The path comes from the saved setting, not the label, so it is the last file chosen for
        // or dropped on the rename-list label.
        if (File.Exists(Properties.Settings.Default.label_PROPS_RenameList))
        {
            // The file is opened for async reads and shared for reading. Both using blocks close
            // it before conversion starts.
            using (var sourceStream = new FileStream(Properties.Settings.Default.label_PROPS_RenameList,
               FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
            using (var reader = new StreamReader(sourceStream))
            {
                // ReadLineAsync returns null at the end of the file. The pattern { } matches only
                // non-null strings, so the loop stops there.
                while (await reader.ReadLineAsync() is { } line)
                {
                    // Split keeps empty fields: 'a;' gives ['a', ''] and is used, mapping a to an
                    // empty name. 'a;b;c' gives three fields and is skipped.
                    var split = line.Split(';');
                    // Only lines with exactly one ';' are used, e.g. "oldname;newname". A repeated
                    // first field takes the later line's new name.
                    if (split.Length == 2)
                        placer.RenameList[split[0]] = split[1];
                }
            }
        }

        try
        {
            // With a mass box checked, the matching label has to name a folder, and every file
            // under it is passed, in all subfolders and with any extension. Without the box, the
            // label's path is passed as a single file. The checkboxes are read here, while
            // CheckPropPlacerVariables checks the same choice from the saved settings.
            if (checkBox_PROPS_MASSIDE.IsChecked.Value && checkBox_PROPS_MASSOPL.IsChecked.Value)
                await placer.Convert(Directory.GetFiles((string)label_PROPS_IPLFILE.Content, "*", SearchOption.AllDirectories),
                                        Directory.GetFiles((string)label_PROPS_OPLFILE.Content, "*", SearchOption.AllDirectories),
                                        progressHandler);
            else if (checkBox_PROPS_MASSIDE.IsChecked.Value)
                await placer.Convert(Directory.GetFiles((string)label_PROPS_IPLFILE.Content, "*", SearchOption.AllDirectories),
                                    (string)label_PROPS_OPLFILE.Content,
                                    progressHandler);
            else if (checkBox_PROPS_MASSOPL.IsChecked.Value)
                await placer.Convert((string)label_PROPS_IPLFILE.Content,
                                    Directory.GetFiles((string)label_PROPS_OPLFILE.Content, "*", SearchOption.AllDirectories),
                                    progressHandler);
            else
                await placer.Convert((string)label_PROPS_IPLFILE.Content,
                                    (string)label_PROPS_OPLFILE.Content,
                                    progressHandler);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Prop Placer", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Validates the prop-placer inputs from the saved settings and colors them red or green. Each
    /// input has to be an existing folder when its mass box is set and an existing file otherwise,
    /// and the output name must not be empty. Start is enabled only when all three pass. It does
    /// nothing while lockEvents is true, so the first real check happens in MainWindow1_Loaded.
    /// </summary>
    private void CheckPropPlacerVariables()
    {
        if (lockEvents) return;
        bool allok = true;

        // Example: with checkBox_PROPS_MASSIDE saved as true and the IPL setting naming a file,
        // Directory.Exists is false, so the label turns red and Start is disabled.
        if ((GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSIDE && !Directory.Exists(GTAConverter.Properties.Settings.Default.label_PROPS_IPLFILE))
            || (!GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSIDE && !File.Exists(GTAConverter.Properties.Settings.Default.label_PROPS_IPLFILE)))
        {
            allok = false;
            label_PROPS_IPLFILE.Background = Brushes.Red;
        }
        else
            label_PROPS_IPLFILE.Background = Brushes.Green;

        if ((GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSOPL && !Directory.Exists(GTAConverter.Properties.Settings.Default.label_PROPS_OPLFILE)
           || (!GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSOPL && !File.Exists(GTAConverter.Properties.Settings.Default.label_PROPS_OPLFILE))))
        {
            allok = false;
            label_PROPS_OPLFILE.Background = Brushes.Red;
        }
        else
            label_PROPS_OPLFILE.Background = Brushes.Green;

        // The name is read from the box itself, which textBox_PROPS_OUTNAME_TextChanged also
        // copies into the settings.
        if (textBox_PROPS_OUTNAME.Text.Length == 0)
        {
            allok = false;
            textBox_PROPS_OUTNAME.Background = Brushes.Red;
        }
        else
            textBox_PROPS_OUTNAME.Background = Brushes.Green;

        if (allok)
            button_PROPS_START.IsEnabled = true;
        else
            button_PROPS_START.IsEnabled = false;
    }

    /// <summary>
    /// Returns true only when all five mapper inputs show Brushes.Green. It compares brush
    /// references, which works because every green set in this class is the shared Brushes.Green
    /// instance; another brush of the same color would not count. Callers only ever enable Start
    /// from this result and never disable it.
    /// </summary>
    bool EnableMapperButton()
    {
        if (label_MAPPER_IDEFILE.Background == Brushes.Green &&
           label_MAPPER_IPLFILE.Background == Brushes.Green &&
           label_MAPPER_LODFILE.Background == Brushes.Green &&
           label_MAPPER_STREAMFILE.Background == Brushes.Green &&
           textBox_MAPPER_modelpath.Background == Brushes.Green)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Turns the mapper inputs green when their saved paths exist: three files, the stream folder
    /// and the model folder. It never turns any input red, so an input whose path is missing keeps
    /// its current background.
    /// </summary>
    private void ReColor()
    {
        if (new FileInfo(Properties.Settings.Default.label_MAPPER_IDEFILE).Exists)
            label_MAPPER_IDEFILE.Background = Brushes.Green;

        if (new FileInfo(Properties.Settings.Default.label_MAPPER_IPLFILE).Exists)
            label_MAPPER_IPLFILE.Background = Brushes.Green;

        if (new FileInfo(Properties.Settings.Default.label_MAPPER_LODFILE).Exists)
            label_MAPPER_LODFILE.Background = Brushes.Green;

        if (new DirectoryInfo(Properties.Settings.Default.label_MAPPER_STREAMFILE).Exists)
            label_MAPPER_STREAMFILE.Background = Brushes.Green;

        if (Directory.Exists(Properties.Settings.Default.textBox_MAPPER_modelpath))
            textBox_MAPPER_modelpath.Background = Brushes.Green;

    }

    /// <summary>
    /// Puts the first dropped path into the text box that was the drop target, whatever its name,
    /// and then handles the IDE box and the model-path box. Only the model path is saved to the
    /// settings; the IDE source path is not saved here.
    /// </summary>
    private void textBox_Drop(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            string[] droppedFilePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
            (sender as TextBox).Text = droppedFilePaths[0];

            switch ((sender as TextBox).Name)
            {
                case "textBox_IDECON_IDEFILE":
                    // A dropped folder or a missing file leaves the box's color and the Start
                    // button as they were.
                    if (File.Exists(droppedFilePaths[0]))
                    {
                        textBox_IDECON_IDEFILE.Background = Brushes.Green;
                        button_IDECON_START.IsEnabled = true;
                    }
                    break;
                case "textBox_MAPPER_modelpath":
                    if (Directory.Exists(droppedFilePaths[0]))
                    {
                        textBox_MAPPER_modelpath.Background = Brushes.Green;
                        GTAConverter.Properties.Settings.Default.textBox_MAPPER_modelpath = droppedFilePaths[0];
                        GTAConverter.Properties.Settings.Default.Save();
                    }

                    // The check runs whether or not the drop was a folder. A non-folder drop keeps
                    // the old color, so an earlier valid path can still let Start be enabled.
                    if (EnableMapperButton())
                        button_MAPPER_START.IsEnabled = true;
                    break;
            }
        }
    }

    private void CuttingDrop(object sender, DragEventArgs e)
    {
        // Only file drops are taken, but the label turns green even if the drop is not a
        // directory. Only the source folder decides whether Start is enabled.
        if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            return;
        // Only the first path is used when several items are dropped.
        string[] droppedFilePaths = (string[])e.Data.GetData(DataFormats.FileDrop);

        (sender as Label).Background = Brushes.Green;
        (sender as Label).Content = droppedFilePaths[0];

        if (Directory.Exists((string)label_TXDFOLDCUT_path.Content))
            button_TXDFOLDCUT_START.IsEnabled = true;
    }

    /// <summary>
    /// Stores the first dropped path for a mapper label in the matching setting, or, for any other
    /// label, shows it as that label's Content. The settings are saved after every drop, even when
    /// the path failed the check and the label kept its color.
    /// </summary>
    private void label_Drop(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            string[] droppedFilePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
            // The label only turns green when the first dropped path is an existing file, or an
            // existing folder for the stream-folder label.
            if ((sender as Label).Name.Equals("label_MAPPER_STREAMFILE") ? Directory.Exists(droppedFilePaths[0]) : File.Exists(droppedFilePaths[0]))
                (sender as Label).Background = Brushes.Green;

            // Runs before the setting is written, which does not matter because it reads only the
            // backgrounds.
            if (EnableMapperButton())
                button_MAPPER_START.IsEnabled = true;

            switch ((sender as Label).Name)
            {
                // The four mapper labels get only their setting here; this handler does not change
                // their Content.
                case "label_MAPPER_IDEFILE":
                    GTAConverter.Properties.Settings.Default.label_MAPPER_IDEFILE = droppedFilePaths[0];
                    break;
                case "label_MAPPER_IPLFILE":
                    GTAConverter.Properties.Settings.Default.label_MAPPER_IPLFILE = droppedFilePaths[0];
                    break;
                case "label_MAPPER_STREAMFILE":
                    GTAConverter.Properties.Settings.Default.label_MAPPER_STREAMFILE = droppedFilePaths[0];
                    break;
                case "label_MAPPER_LODFILE":
                    GTAConverter.Properties.Settings.Default.label_MAPPER_LODFILE = droppedFilePaths[0];
                    break;
                default:
                    (sender as Label).Content = droppedFilePaths[0];
                    break;
            }
            GTAConverter.Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Shows the first dropped path on a prop-placer label, copies it to that label's setting and
    /// revalidates. Any label other than the IPL and rename-list labels is taken to be the OPL
    /// label.
    /// </summary>
    private void PropPlacerLabelDrop(object sender, DragEventArgs e)
    {
        if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            return;
        string[] droppedFilePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
        (sender as Label).Content = droppedFilePaths[0];

        if ((sender as Label).Name.Equals("label_PROPS_IPLFILE"))
            GTAConverter.Properties.Settings.Default.label_PROPS_IPLFILE = (string)label_PROPS_IPLFILE.Content;
        else if ((sender as Label).Name.Equals("label_PROPS_RenameList"))
            GTAConverter.Properties.Settings.Default.label_PROPS_RenameList = (string)label_PROPS_RenameList.Content;
        else
            GTAConverter.Properties.Settings.Default.label_PROPS_OPLFILE = (string)label_PROPS_OPLFILE.Content;

        GTAConverter.Properties.Settings.Default.Save();
        // Has to come after the setting is updated, since validation reads the settings rather
        // than the label Content. Nothing before this checks the dropped path itself.
        CheckPropPlacerVariables();
    }

    /// <summary>
    /// Marking the drag-over as handled keeps the TextBox's own text drag handling from refusing
    /// the file, so the drop reaches textBox_Drop.
    /// </summary>
    private void textBox_PreviewDragOver(object sender, DragEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// Copies the checkbox state into the setting of the same name and saves it. A checkbox wired
    /// to this handler without a case throws MissingMethodException, so a new checkbox needs both a
    /// case and a setting. IsChecked.Value throws InvalidOperationException if a three-state box is
    /// indeterminate.
    /// </summary>
    private void checkBox_Changed(object sender, RoutedEventArgs e)
    {
        if (!lockEvents)
        {
            switch ((sender as CheckBox).Name)
            {
                case "checkBox_IDECON_overwrite":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_overwrite = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_cutname":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_cutname = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_objs":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_objs = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_tobj":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_tobj = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_txdp":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_txdp = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_2dfx":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_2dfx = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_anim":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_anim = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_IDECON_mlo":
                    GTAConverter.Properties.Settings.Default.checkBox_IDECON_mlo = (sender as CheckBox).IsChecked.Value;
                    break;
                //Mapper
                case "checkBox_MAPPER_overwrite":
                    GTAConverter.Properties.Settings.Default.checkBox_MAPPER_overwrite = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_MAPPER_cutname":
                    GTAConverter.Properties.Settings.Default.checkBox_MAPPER_cutname = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_MAPPER_dfftxdlist":
                    GTAConverter.Properties.Settings.Default.checkBox_MAPPER_dfftxdlist = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_MAPPER_emptytxd":
                    GTAConverter.Properties.Settings.Default.checkBox_MAPPER_emptytxd = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_MAPPER_txdsubfolder":
                    GTAConverter.Properties.Settings.Default.checkBox_MAPPER_txdsubfolder = (sender as CheckBox).IsChecked.Value;
                    break;
                default:
                    throw new MissingMethodException("Event for {0} is not implemented", (sender as CheckBox).Name);
            }
            GTAConverter.Properties.Settings.Default.Save();
        }

    }
    /// <summary>
    /// Works like checkBox_Changed for the prop-placer boxes, except that an unknown name is
    /// ignored and not thrown. The inputs are revalidated because the mass boxes decide whether a
    /// file or a folder is expected.
    /// </summary>
    private void checkBox_PropPlacer_Changed(object sender, RoutedEventArgs e)
    {
        if (!lockEvents)
        {
            switch ((sender as CheckBox).Name)
            {
                case "checkBox_PROPS_MASSIDE":
                    GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSIDE = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_PROPS_binary":
                    GTAConverter.Properties.Settings.Default.checkBox_PROPS_binary = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_PROPS_MASSOPL":
                    GTAConverter.Properties.Settings.Default.checkBox_PROPS_MASSOPL = (sender as CheckBox).IsChecked.Value;
                    break;
                case "checkBox_PROP_overwrite":
                    GTAConverter.Properties.Settings.Default.checkBox_PROP_overwrite = (sender as CheckBox).IsChecked.Value;
                    break;
            }
            GTAConverter.Properties.Settings.Default.Save();
            CheckPropPlacerVariables();
        }

    }

    /// <summary>
    /// Saves the slider's double value under its name; ConvertIDE rounds it to an int only when it
    /// builds the converter.
    /// </summary>
    private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (!lockEvents)
        {
            switch ((sender as Slider).Name)
            {
                case "slider_IDECON_TOBJ_start":
                    GTAConverter.Properties.Settings.Default.slider_IDECON_TOBJ_start = (sender as Slider).Value;
                    break;
                case "slider_IDECON_TOBJ_end":
                    GTAConverter.Properties.Settings.Default.slider_IDECON_TOBJ_end = (sender as Slider).Value;
                    break;
                case "slider_IDECON_TOBJ_variation":
                    GTAConverter.Properties.Settings.Default.slider_IDECON_TOBJ_variation = (sender as Slider).Value;
                    break;
                default:
                    throw new MissingMethodException("Event for {0} is not implemented", (sender as Slider).Name);
            }
            GTAConverter.Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// ConvertIDE would throw ArgumentException for a missing file, so the click does nothing when
    /// the path in the box no longer exists.
    /// </summary>
    private void button_IDECON_START_Click(object sender, RoutedEventArgs e)
    {
        if (File.Exists(textBox_IDECON_IDEFILE.Text))
            ConvertIDE();
    }

    /// <summary>
    /// Picks an .ide file with the Windows Forms dialog. On OK the path goes into the box, which is
    /// marked green and enables Start. Cancel leaves everything as it was, and the path is not
    /// saved to the settings.
    /// </summary>
    private void button_IDECON_LOAD_IDE_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        openFileDialog1.Filter = ".ide files (*.ide)|*.ide";
        var result = openFileDialog1.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.OK)
        {
            textBox_IDECON_IDEFILE.Text = openFileDialog1.FileName;
            textBox_IDECON_IDEFILE.Background = Brushes.Green;
            button_IDECON_START.IsEnabled = true;
        }
    }

    /// <summary>
    /// StartMapping is async void, so this returns at its first await and cannot observe when
    /// mapping ends.
    /// </summary>
    private void button_MAPPER_START_Click(object sender, RoutedEventArgs e)
    {
        StartMapping();
    }

    /// <summary>
    /// One handler serves the five mapper browse buttons, chosen by the button's name. Each stores
    /// the choice in its setting and colors the input green; the labels' Content is not set here.
    /// Settings are saved and the Start check runs even after a cancelled dialog. An unknown button
    /// throws MissingMethodException before either happens.
    /// </summary>
    private void button_MAPPER_LOAD_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

        System.Windows.Forms.DialogResult result;
        switch ((sender as Button).Name)
        {
            case "button_MAPPER_LOAD_IPL":
                // Only the IPL browse sets a filter, *.objs; the LOD and IDE dialogs show all
                // files.
                openFileDialog1.Filter = ".opjs files (*.objs)|*.objs";

                result = openFileDialog1.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    GTAConverter.Properties.Settings.Default.label_MAPPER_IPLFILE = openFileDialog1.FileName;
                    label_MAPPER_IPLFILE.Background = Brushes.Green;
                }

                break;
            case "button_MAPPER_LOAD_streamfile":
                System.Windows.Forms.FolderBrowserDialog streamPath = new System.Windows.Forms.FolderBrowserDialog();
                result = streamPath.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    GTAConverter.Properties.Settings.Default.label_MAPPER_STREAMFILE = streamPath.SelectedPath;
                    label_MAPPER_STREAMFILE.Background = Brushes.Green;
                }

                break;
            case "button_MAPPER_LOAD_LODFILE":
                result = openFileDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    GTAConverter.Properties.Settings.Default.label_MAPPER_LODFILE = openFileDialog1.FileName;
                    label_MAPPER_LODFILE.Background = Brushes.Green;
                }

                break;
            case "button_MAPPER_LOAD_IDEFILE":
                result = openFileDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    GTAConverter.Properties.Settings.Default.label_MAPPER_IDEFILE = openFileDialog1.FileName;
                    label_MAPPER_IDEFILE.Background = Brushes.Green;
                }
                break;
            case "button_MAPPER_LOAD_modelpath":
                System.Windows.Forms.FolderBrowserDialog modelPath = new System.Windows.Forms.FolderBrowserDialog();
                result = modelPath.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    textBox_MAPPER_modelpath.Background = Brushes.Green;
                    GTAConverter.Properties.Settings.Default.textBox_MAPPER_modelpath = modelPath.SelectedPath;
                }

                break;

            default:
                throw new MissingMethodException("Event for {0} is not implemented", (sender as Button).Name);
        }

        GTAConverter.Properties.Settings.Default.Save();
        if (EnableMapperButton())
            button_MAPPER_START.IsEnabled = true;
    }

    /// <summary>
    /// Uses a folder dialog for an input whose mass box is checked and a file dialog otherwise,
    /// which matches what CheckPropPlacerVariables expects. The rename list always takes a file.
    /// Settings are saved and revalidated even when nothing was chosen or the button name matched
    /// no branch.
    /// </summary>
    private void button_Prop_LOAD_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();

        System.Windows.Forms.DialogResult result;
        if ((sender as Button).Name.Equals("button_PROPS_LOAD_IPLFILE"))
        {
            if (checkBox_PROPS_MASSIDE.IsChecked.Value)
            {
                result = folderBrowserDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    label_PROPS_IPLFILE.Content = folderBrowserDialog1.SelectedPath;
                    GTAConverter.Properties.Settings.Default.label_PROPS_IPLFILE = folderBrowserDialog1.SelectedPath;
                }
            }
            else
            {
                result = openFileDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    label_PROPS_IPLFILE.Content = openFileDialog1.FileName;
                    GTAConverter.Properties.Settings.Default.label_PROPS_IPLFILE = openFileDialog1.FileName;
                }
            }
        }
        else if ((sender as Button).Name.Equals("button_PROPS_LOAD_OPLFILE"))
        {
            if (checkBox_PROPS_MASSOPL.IsChecked.Value)
            {
                result = folderBrowserDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    label_PROPS_OPLFILE.Content = folderBrowserDialog1.SelectedPath;
                    GTAConverter.Properties.Settings.Default.label_PROPS_OPLFILE = folderBrowserDialog1.SelectedPath;
                }
            }
            else
            {
                result = openFileDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    label_PROPS_OPLFILE.Content = openFileDialog1.FileName;
                    GTAConverter.Properties.Settings.Default.label_PROPS_OPLFILE = openFileDialog1.FileName;
                }
            }
        }
        else if ((sender as Button).Name.Equals("button_PROPS_LOAD_Rename"))
        {
            result = openFileDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                label_PROPS_RenameList.Content = openFileDialog1.FileName;
                GTAConverter.Properties.Settings.Default.label_PROPS_RenameList = openFileDialog1.FileName;
            }
        }

        GTAConverter.Properties.Settings.Default.Save();
        CheckPropPlacerVariables();
    }


    /// <summary>
    /// async void because WPF event handlers return void; exceptions from Convert are caught inside
    /// StartPropPlacer.
    /// </summary>
    private async void button_PROPS_START_Click(object sender, RoutedEventArgs e)
    {
        await StartPropPlacer();
    }

    /// <summary>
    /// Saves the ID only when the text parses as a long, so while the box is empty or holds 'abc',
    /// the last valid ID stays saved.
    /// </summary>
    private void textBox_MAPPER_LOD_ID_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (!lockEvents && long.TryParse(textBox_MAPPER_LOD_ID.Text, out long result))
        {
            GTAConverter.Properties.Settings.Default.textBox_MAPPER_LOD_ID = result;
            GTAConverter.Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Runs once the window has loaded. It recolors the mapper inputs from the saved paths, enables
    /// mapper Start when all five are green, validates the prop placer and creates progressHandler.
    /// </summary>
    private void MainWindow1_Loaded(object sender, RoutedEventArgs e)
    {
        ReColor();

        if (EnableMapperButton())
            button_MAPPER_START.IsEnabled = true;

        CheckPropPlacerVariables();

        // Built here on the UI thread, so reports from any thread are posted back to it before
        // they set progressBarBig.
        progressHandler = new Progress<int>(value =>
        {
            progressBarBig.Value = value;
        });
    }

    /// <summary>
    /// Saves the output name on every keystroke and has no lockEvents check, so a text change
    /// during InitializeComponent is saved too. The validation call returns early in that case.
    /// </summary>
    private void textBox_PROPS_OUTNAME_TextChanged(object sender, TextChangedEventArgs e)
    {
        GTAConverter.Properties.Settings.Default.textBox_PROPS_OUTNAME = (sender as TextBox).Text;
        GTAConverter.Properties.Settings.Default.Save();
        CheckPropPlacerVariables();
    }

    /// <summary>
    /// Shared by the source and target browse buttons. The button named as the source sets
    /// label_TXDFOLDCUT_path, and any other button sets the target label. Start is enabled whenever
    /// the source label holds an existing folder, even after a cancelled dialog.
    /// </summary>
    private void button_TXDFOLDCUT_srcpath_Load_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();

        System.Windows.Forms.DialogResult result = folderBrowserDialog1.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.OK)
        {
            if ((sender as Button).Name.Equals("button_TXDFOLDCUT_srcpath_Load"))
            {
                label_TXDFOLDCUT_path.Content = folderBrowserDialog1.SelectedPath;
                label_TXDFOLDCUT_path.Background = Brushes.Green;
            }
            else
            {
                label_TXDFOLDCUT_tgtpath.Content = folderBrowserDialog1.SelectedPath;
                label_TXDFOLDCUT_tgtpath.Background = Brushes.Green;
            }
        }

        if (Directory.Exists((string)label_TXDFOLDCUT_path.Content))
            button_TXDFOLDCUT_START.IsEnabled = true;
    }

    /// <summary>
    /// The target falls back to the source folder unless the target label is green, which in this
    /// class only a browse or a drop sets. The bar shows an indeterminate animation while
    /// RemoveClutter runs.
    /// </summary>
    private async void button_TXDFOLDCUT_START_Click(object sender, RoutedEventArgs e)
    {
        progressBarBig.IsIndeterminate = true;
        await Misc.RemoveClutter((string)label_TXDFOLDCUT_path.Content, label_TXDFOLDCUT_tgtpath.Background == Brushes.Green ? (string)label_TXDFOLDCUT_tgtpath.Content : (string)label_TXDFOLDCUT_path.Content, checkBox_TXDFOLDCUT_Bakup.IsChecked.Value);
        progressBarBig.IsIndeterminate = false;
    }

    private void button_PROPS_OPENRENAMElist_Click(object sender, RoutedEventArgs e)
    {
        // Opens the rename list in the editor the system has for its file type.
        if (File.Exists(Properties.Settings.Default.label_PROPS_RenameList))
            System.Diagnostics.Process.Start(Properties.Settings.Default.label_PROPS_RenameList);
    }

    /// <summary>
    /// Lets the user pick several .ipl files and lists them one per line; e.g. two files give
    /// 'a.ipl\r\nb.ipl' on Windows.
    /// </summary>
    private void button_IPLCOMB_Load_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        openFileDialog1.Filter = ".ipl files (*.ipl)|*.ipl";
        openFileDialog1.Multiselect = true;
        var result = openFileDialog1.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.OK)
            textBox_IPLCOMB_IPLFILES.Text = string.Join(Environment.NewLine, openFileDialog1.FileNames);
    }

    /// <summary>
    /// Combines the listed IPL files into 00_Wholeipl.ipltxt in the SA folder under the program
    /// folder.
    /// </summary>
    private void button_IPLCOMB_START_Click(object sender, RoutedEventArgs e)
    {
        // Written beside the mapper's output, as the combined file that Mapper.Convert clears.
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SA");
        // When overwrite is off and the file exists, the user has to answer Yes to go on; with
        // overwrite on, no question is asked.
        if (!checkBox_PROP_overwrite_Copy.IsChecked.Value && File.Exists(Path.Combine(folder, "00_Wholeipl.ipltxt"))
            && MessageBox.Show("OutFile already exists! Overwrite?", "File exists", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            return;

        // Splitting on both '\r' and '\n' with RemoveEmptyEntries turns 'a.ipl\r\nb.ipl\r\n' into
        // ['a.ipl', 'b.ipl'], so lists with any line ending work and blank lines are dropped.
        var combiner = new IPLCombine(textBox_IPLCOMB_IPLFILES.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        // With the binary box checked, the entries go to IPLtoSteam under the base name
        // 00_Wholeipl and WriteLODsToFile writes the text file. Otherwise WriteToOneFile writes
        // all entries to the single text file.
        if (checkBox_PROPS_binary_Copy.IsChecked.Value)
        {
            // The stream files are written first, because IPLtoSteam creates the folder.
            new IPLtoSteam(combiner.GetIPLEntrys(), "00_Wholeipl", folder);
            combiner.WriteLODsToFile(folder, "00_Wholeipl.ipltxt");
        }
        else
            combiner.WriteToOneFile(folder, "00_Wholeipl.ipltxt");
    }
}
