<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the documents the print preview shows into HTML: the configuration (tp2, Device.GetAsXml)
     and the check report (tp2-check, errors and warnings). Icons E<n>.png and Icon*.png lie beside the page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>

  <xsl:template match="/">
    <html>
      <head>
        <style type="text/css">
          body { font-family: sans-serif; font-size: 9pt; }
          table { border-collapse: collapse; margin: 2px 0 6px 0; }
          td, th { border: 1px solid #999; padding: 1px 4px; text-align: left; }
          .node { margin-left: 16px; }
          .caption { font-weight: bold; }
          .group { font-style: italic; }
        </style>
      </head>
      <body>
        <xsl:apply-templates/>
      </body>
    </html>
  </xsl:template>

  <!-- check report -->
  <xsl:template match="tp2-check">
    <table>
      <xsl:for-each select="error">
        <tr>
          <td><img src="Icon{@severity}.png"/></td>
          <td><xsl:value-of select="@severity"/></td>
          <td><xsl:value-of select="."/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <!-- configuration -->
  <xsl:template match="tp2">
    <xsl:apply-templates select="node"/>
  </xsl:template>

  <xsl:template match="node">
    <div class="node">
      <p class="caption"><img src="{@icon}.png"/>&#160;<xsl:value-of select="@caption"/></p>
      <xsl:apply-templates select="parameters|objects"/>
      <xsl:apply-templates select="node"/>
    </div>
  </xsl:template>

  <!-- A group names the parameters that follow it. -->
  <xsl:template match="parameters">
    <table>
      <tr><th colspan="2"><xsl:value-of select="@name"/></th></tr>
      <xsl:for-each select="*">
        <xsl:choose>
          <xsl:when test="self::group">
            <tr><td class="group" colspan="2"><xsl:value-of select="@name"/></td></tr>
          </xsl:when>
          <xsl:otherwise>
            <tr><td><xsl:value-of select="@item"/></td><td><xsl:value-of select="@value"/></td></tr>
          </xsl:otherwise>
        </xsl:choose>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="objects">
    <table>
      <tr><th colspan="8"><xsl:value-of select="@name"/></th></tr>
      <tr>
        <th><xsl:value-of select="@h_number"/></th><th><xsl:value-of select="@h_name"/></th>
        <th><xsl:value-of select="@h_function"/></th><th><xsl:value-of select="@h_type"/></th>
        <th><xsl:value-of select="@h_size"/></th><th><xsl:value-of select="@h_flags"/></th>
        <th><xsl:value-of select="@h_priority"/></th><th><xsl:value-of select="@h_ga"/></th>
      </tr>
      <xsl:for-each select="object">
        <tr>
          <td><xsl:value-of select="@number"/></td><td><xsl:value-of select="@name"/></td>
          <td><xsl:value-of select="@function"/></td><td><xsl:value-of select="@type"/></td>
          <td><xsl:value-of select="@size"/></td><td><xsl:value-of select="@flags"/></td>
          <td><xsl:value-of select="@priority"/></td>
          <td><xsl:for-each select="groupaddress"><xsl:value-of select="@address"/>&#160;<xsl:value-of select="@caption"/><br/></xsl:for-each></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
