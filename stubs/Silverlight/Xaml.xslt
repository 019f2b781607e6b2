<?xml version="1.0" encoding="utf-8"?>
<!-- Stands in for Silverlight's XAML code generator: a partial class of x:Class with an internal field per
     x:Name, typed by its element, and InitializeComponent, which loads the XAML and sets each field. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="component"/>
  <xsl:template match="/*">
    <xsl:variable name="class">
      <xsl:call-template name="last">
        <xsl:with-param name="name" select="@x:Class"/>
      </xsl:call-template>
    </xsl:variable>
    <xsl:text>using System.Windows;&#10;using System.Windows.Controls;&#10;using System.Windows.Media.Animation;&#10;using System.Windows.Shapes;&#10;&#10;namespace </xsl:text>
    <xsl:value-of select="substring(@x:Class, 1, string-length(@x:Class) - string-length($class) - 1)"/>
    <xsl:text>&#10;{&#10;    partial class </xsl:text>
    <xsl:value-of select="$class"/>
    <xsl:text>&#10;    {&#10;</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('        internal ', local-name(), ' ', @x:Name, ';&#10;')"/>
    </xsl:for-each>
    <xsl:text>&#10;        public void InitializeComponent()&#10;        {&#10;            Application.LoadComponent(this, new System.Uri("</xsl:text>
    <xsl:value-of select="$component"/>
    <xsl:text>", System.UriKind.Relative));&#10;</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('            this.', @x:Name, ' = (', local-name(), ')this.FindName(&quot;', @x:Name, '&quot;);&#10;')"/>
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>
  <xsl:template name="last">
    <xsl:param name="name"/>
    <xsl:choose>
      <xsl:when test="contains($name, '.')">
        <xsl:call-template name="last">
          <xsl:with-param name="name" select="substring-after($name, '.')"/>
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise>
        <xsl:value-of select="$name"/>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
