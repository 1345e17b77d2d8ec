/*
 * Holds what is needed to process a Revit family file: its path, whether to make a preview image,
 * and the preview generator's settings. It also turns these into form fields for an HTTP request.
 * GeneratePreviewImageWithTelbezoGenerator is a second name over the same flag, and Message is not
 * part of the form.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    public class ProcessRevitFamilyRequest
    {
        public string FilePath { get; set; }
        public bool GeneratePreviewImage { get; set; }

        /// <summary>
        /// The same as <see cref="GeneratePreviewImage"/>: the preview is made by the TELBEZO preview generator.
        /// </summary>
        public bool GeneratePreviewImageWithTelbezoGenerator
        {
            get => GeneratePreviewImage;
            set => GeneratePreviewImage = value;
        }
        public string PreviewGeneratorSettings { get; set; }
        public string Message { get; set; }


        /// <summary>
        /// As a form, the way the add-in's family route binds it.
        /// </summary>
        public FormUrlEncodedContent ToFormUrlEncodedContent()
        {
            // Null strings go as empty fields, so all three keys are always present, and the flag
            // is written with bool.ToString(). For example, a null FilePath and a true flag give
            // filePath=&generatePreviewImage=True&previewGeneratorSettings=.
            return new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", FilePath ?? string.Empty),
                new KeyValuePair<string, string>("generatePreviewImage", GeneratePreviewImage.ToString()),
                new KeyValuePair<string, string>("previewGeneratorSettings", PreviewGeneratorSettings ?? string.Empty),
            });
        }

        public ProcessRevitFamilyRequest()
        {
            
        }


        /// <summary>
        /// The flag parameter sets the one field behind both flag names, and Message stays null.
        /// </summary>
        public ProcessRevitFamilyRequest(string filePath, bool generatePreviewImageWithTelbezoGenerator, 
                                         string previewGeneratorSettings)
        {
            FilePath = filePath;
            GeneratePreviewImage = generatePreviewImageWithTelbezoGenerator;
            PreviewGeneratorSettings = previewGeneratorSettings;
        }
    }
}
